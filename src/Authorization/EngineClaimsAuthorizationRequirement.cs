/*
 * Claim requirement that delegates all checking to the framework's ClaimsAuthorizationRequirement:
 * the user must hold the claim type and, when allowed values are given, one of those values.
 */
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Authorization.Infrastructure;
using Microsoft.Extensions.Logging;

namespace ElviLor.Web.Authorization
{
    public class EngineClaimsAuthorizationRequirement : ClaimsAuthorizationRequirement
    {
        public EngineClaimsAuthorizationRequirement(string claimType, IEnumerable<string> allowedValues)
            : base(claimType, allowedValues)
        {

        }

        protected override Task HandleRequirementAsync(AuthorizationHandlerContext context, ClaimsAuthorizationRequirement requirement)
        {
            return base.HandleRequirementAsync(context, requirement);
        }
    }
}
