/*
 * Policy that only rejects anonymous users, checked against the "Cookies" and "oidc" schemes
 * unless other schemes are passed.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Authorization.Infrastructure;

namespace ElviLor.Web.Authorization
{
#pragma warning disable 1591
    
    public class CookieAuthorizationPolicy : AuthorizationPolicy
    {
        public CookieAuthorizationPolicy()
            : this("Cookies", "oidc")
        {
        }

        public CookieAuthorizationPolicy(params string[] authenticationSchemes)
            : base(new List<IAuthorizationRequirement> { new DenyAnonymousAuthorizationRequirement() },
                  authenticationSchemes)
        {

        }
    }
}
