/*
 * Per-request holder that pairs the current HttpContext with a view model and a method name.
 */
using ElviLor.Web.Vue.Component;
using Microsoft.AspNetCore.Http;

namespace ElviLor.Web.Vue.Config
{
    public class VueContext : IVueContext
    {
        public HttpContext HttpContext { get; set; }
        public Component.ViewModel ViewModel { get; set; }
        public string Method { get; set; }
    }
}
