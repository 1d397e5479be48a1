/*
 * API resource record with its claims, scopes and secrets, each linked back to it through
 * ApiResourceGuid.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Identity.Entities.Api;

/// <summary>An API that clients get access tokens for.</summary>
public class CarbonApiResource : IEntity
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public string Name { get; set; }

    public string DisplayName { get; set; }

    public string Description { get; set; }

    /// <summary>
    /// New resources start enabled.
    /// </summary>
    public bool Enabled { get; set; } = true;

    /// <summary>
    /// The child collections start empty, so children can be added to a new resource straight away.
    /// </summary>
    public ICollection<CarbonApiResourceClaim> UserClaims { get; set; } = new List<CarbonApiResourceClaim>();

    public ICollection<CarbonApiScope> Scopes { get; set; } = new List<CarbonApiScope>();

    public ICollection<CarbonApiSecret> Secrets { get; set; } = new List<CarbonApiSecret>();
}
