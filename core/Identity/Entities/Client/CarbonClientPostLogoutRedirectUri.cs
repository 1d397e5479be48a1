using ElviLor.Abstractions.Types;

namespace ElviLor.Identity.Entities.Client;

/// <summary>An address a client may be sent back to after sign-out.</summary>
public class CarbonClientPostLogoutRedirectUri
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public GuidString ClientGuid { get; set; }

    public string Uri { get; set; }
}
