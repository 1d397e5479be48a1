using ElviLor.Web.Vue.Component;
using Microsoft.AspNetCore.Http;

namespace ElviLor.Web.Vue.Config
{
    public interface IVueContext
    {
        HttpContext HttpContext 
        {
            get; set;
        }

        /// <summary>
        /// Fully qualified because the bare name would bind to the ElviLor.Web.ViewModel
        /// namespace.
        /// </summary>
        ElviLor.Web.Vue.Component.ViewModel ViewModel
        {
            get;set;
        }

        string Method
        {
            get; set;
        }
    }
	
}
