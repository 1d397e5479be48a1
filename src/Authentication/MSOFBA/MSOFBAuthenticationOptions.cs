/*
 * Options for the MSOFBA middleware; the login path and return-URL parameter name default to the
 * cookie scheme's values.
 */
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;

namespace ElviLor.Web.Authentication.MSOFBA
{
    public class MSOFBAuthenticationOptions : IOptions<MSOFBAuthenticationOptions>
    {
        public MSOFBAuthenticationOptions()
        {
            // These defaults are "/Account/Login" and "ReturnUrl" unless a caller replaces them.
            LoginPath = CookieAuthenticationDefaults.LoginPath;
            ReturnUrlParameter = CookieAuthenticationDefaults.ReturnUrlParameter;
        }

        /// <summary>
        /// The login path
        /// </summary>
        public PathString LoginPath { get; set; }

        /// <summary>
        /// The return URL parameter
        /// </summary>
        public string ReturnUrlParameter { get; set; }

        /// <summary>
        /// Returns the instance itself, which lets UseMSOFBAuthentication wrap a plain options
        /// object.
        /// </summary>
        MSOFBAuthenticationOptions IOptions<MSOFBAuthenticationOptions>.Value
        {
            get { return this; }
        }
    }
}
