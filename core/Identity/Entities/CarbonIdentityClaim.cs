using ElviLor.Abstractions.Types;

namespace ElviLor.Identity.Entities;

/// <summary>A claim type of an identity resource.</summary>
public class CarbonIdentityClaim
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public GuidString IdentityResourceGuid { get; set; }

    public string Type { get; set; }
}
