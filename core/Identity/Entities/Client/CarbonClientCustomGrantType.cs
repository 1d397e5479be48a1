using ElviLor.Abstractions.Types;

namespace ElviLor.Identity.Entities.Client;

/// <summary>A grant type that a client may use.</summary>
public class CarbonClientCustomGrantType
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public GuidString ClientGuid { get; set; }

    public string GrantType { get; set; }
}
