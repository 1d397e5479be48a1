/*
 * Policy holding one roles requirement, met when the user is in any allowed role; schemes default
 * to "Cookies".
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Authorization.Infrastructure;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace ElviLor.Web.Authorization
{
#pragma warning disable 1591

    public class RolesAuthorizationPolicy : AuthorizationPolicy
    {
        public RolesAuthorizationPolicy(params string[] allowedRoles)
            : this(allowedRoles.ToList(), "Cookies")
        {
        }

        public RolesAuthorizationPolicy(List<string> allowedRoles, params string[] authenticationSchemes)
            : base(new List<IAuthorizationRequirement> { new RolesAuthorizationRequirement(allowedRoles) },
                authenticationSchemes)
        {

        }
    }
}
