using System.Security.Claims;
using ElviLor.Abstractions.Types;

namespace ElviLor.Identity;

/// <summary>
/// A signed-in user: the account, tenant and source are read from its claims, and Name reads
/// given_name when present, otherwise preferred_username, otherwise the name claim.
/// </summary>
public class CarbonIdentity : ClaimsIdentity
{
    public const string UserAccountClaim = "sub";
    public const string TenantClaim = "tenant";
    public const string SourceClaim = "source";

    public CarbonIdentity(IEnumerable<Claim> claims, string authenticationType, string nameType, string roleType)
        : base(claims, authenticationType, nameType, roleType)
    {
    }

    public override string Name => FindFirst("given_name")?.Value ?? FindFirst("preferred_username")?.Value ?? base.Name;

    public GuidString UserAccountGuid => new(FindFirst(UserAccountClaim)?.Value);

    public GuidString TenantGuid => new(FindFirst(TenantClaim)?.Value);

    public GuidString SourceGuid => new(FindFirst(SourceClaim)?.Value);
}
