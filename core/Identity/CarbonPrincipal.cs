using System.Security.Claims;

namespace ElviLor.Identity;

/// <summary>The principal of a signed-in user.</summary>
public class CarbonPrincipal : ClaimsPrincipal
{
    public CarbonPrincipal(ClaimsIdentity identity) : base(identity)
    {
    }
}
