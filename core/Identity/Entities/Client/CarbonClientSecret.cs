using ElviLor.Abstractions.Types;

namespace ElviLor.Identity.Entities.Client;

/// <summary>A secret of a client.</summary>
public class CarbonClientSecret
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public GuidString ClientGuid { get; set; }

    public string Value { get; set; }
}
