using ElviLor.Abstractions.Types;

namespace ElviLor.Identity.Entities.Api;

/// <summary>A user claim type that an API resource receives.</summary>
public class CarbonApiResourceClaim
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public GuidString ApiResourceGuid { get; set; }

    public string Type { get; set; }
}
