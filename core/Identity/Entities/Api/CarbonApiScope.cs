/*
 * Scope record that belongs to one API resource.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Identity.Entities.Api;

/// <summary>A scope of an API resource.</summary>
public class CarbonApiScope : IEntity
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    /// <summary>
    /// Foreign key to the Guid of the owning API resource.
    /// </summary>
    public GuidString ApiResourceGuid { get; set; }

    public string Name { get; set; }

    public string DisplayName { get; set; }

    public string Description { get; set; }
}
