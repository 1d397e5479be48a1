using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Identity.Entities;

/// <summary>A set of user claims that a client can ask for by name.</summary>
public class CarbonIdentityResource : IEntity
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public string Name { get; set; }

    public string DisplayName { get; set; }

    public string Description { get; set; }

    public bool Enabled { get; set; } = true;

    public bool Required { get; set; }

    public bool Emphasize { get; set; }

    public bool ShowInDiscoveryDocument { get; set; } = true;

    public ICollection<CarbonIdentityClaim> UserClaims { get; set; } = new List<CarbonIdentityClaim>();
}
