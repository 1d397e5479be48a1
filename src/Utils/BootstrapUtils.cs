/*
 * Loads the minified Bootstrap 4 stylesheet embedded in the assembly that defines ISessionObject
 * and returns it as text.
 */
using ElviLor.Extensions;

namespace ElviLor.Web.Utils
{
    public static class BootstrapUtils
    {
        public static string GetCSSMin()
        {
            return typeof(ISessionObject).Assembly.GetManifestResourceStream("ElviLor.Web.Resource.js.libs.bootstrap4.css.bootstrap.min.css").ReadToString();
        }
    }
}
