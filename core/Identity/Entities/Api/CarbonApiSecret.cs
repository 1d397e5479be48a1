using ElviLor.Abstractions.Types;

namespace ElviLor.Identity.Entities.Api;

/// <summary>A secret of an API resource.</summary>
public class CarbonApiSecret
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public GuidString ApiResourceGuid { get; set; }

    public string Value { get; set; }

    public string Description { get; set; }
}
