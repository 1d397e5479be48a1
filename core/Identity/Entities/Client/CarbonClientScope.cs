using ElviLor.Abstractions.Types;

namespace ElviLor.Identity.Entities.Client;

/// <summary>A scope that a client may ask for.</summary>
public class CarbonClientScope
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public GuidString ClientGuid { get; set; }

    public string Scope { get; set; }
}
