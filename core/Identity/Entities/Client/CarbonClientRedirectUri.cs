using ElviLor.Abstractions.Types;

namespace ElviLor.Identity.Entities.Client;

/// <summary>An address a client may be sent back to after sign-in.</summary>
public class CarbonClientRedirectUri
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public GuidString ClientGuid { get; set; }

    public string Uri { get; set; }
}
