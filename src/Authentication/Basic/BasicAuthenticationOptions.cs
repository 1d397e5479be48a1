/*
 * Options for the Basic scheme: the realm defaults to "Engine Web Application" and Events starts
 * as a fresh BasicAuthenticationEvents, which the handler's Events cast depends on.
 */
using ElviLor.Web.Authentication.Basic.Events;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;

namespace ElviLor.Web.Authentication.Basic
{
    public class BasicAuthenticationOptions : AuthenticationSchemeOptions, IOptions<BasicAuthenticationOptions>
    {
        public BasicAuthenticationOptions()
        {
            Realm = "Engine Web Application";
            Events = new BasicAuthenticationEvents();
        }

        public string Realm { get; set; }

        /// <summary>
        /// Returns the instance itself, so one object can be passed wherever IOptions of this type
        /// is expected.
        /// </summary>
        BasicAuthenticationOptions IOptions<BasicAuthenticationOptions>.Value
        {
            get { return this; }
        }
    }
}
