/*
 * Authorization policies built from required claims; every listed claim must be satisfied, and
 * schemes default to "Cookies".
 */
using Microsoft.AspNetCore.Authorization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;

namespace ElviLor.Web.Authorization
{
    public class ClaimsAuthorizationPolicy : AuthorizationPolicy
    {
        public ClaimsAuthorizationPolicy(params string[] requiredClaimTypes)
            : this(requiredClaimTypes.ToList(), "Cookies")
        {

        }

        /// <summary>
        /// A type-only requirement passes null allowed values, so any value of that claim type is
        /// accepted.
        /// </summary>
        public ClaimsAuthorizationPolicy(List<string> requiredClaimTypes, params string[] authenticationSchemes)
            : base(new Func<IEnumerable<IAuthorizationRequirement>>(() => { var claimsRequirements = new List<EngineClaimsAuthorizationRequirement>(); requiredClaimTypes.ForEach(x => claimsRequirements.Add(new EngineClaimsAuthorizationRequirement(x, null))); return claimsRequirements; })(), authenticationSchemes)
        {

        }

        public ClaimsAuthorizationPolicy(params Claim[] requiredClaims)
            : this(requiredClaims.ToList(), "Cookies")
        {

        }

        /// <summary>
        /// Each claim allows only its own value: new Claim("role","admin") requires a role claim
        /// equal to "admin".
        /// </summary>
        public ClaimsAuthorizationPolicy(List<Claim> requiredClaims, params string[] authenticationSchemes)
            : base(new Func<IEnumerable<IAuthorizationRequirement>>(() => { var claimsRequirements = new List<EngineClaimsAuthorizationRequirement>(); requiredClaims.ForEach(x => claimsRequirements.Add(new EngineClaimsAuthorizationRequirement(x.Type, new List<string>() { x.Value }))); return claimsRequirements; })(), authenticationSchemes)
        {

        }
    }
}
