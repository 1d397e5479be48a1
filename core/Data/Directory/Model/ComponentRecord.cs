using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Model;

/// <summary>A directory record whose work a registered component does, over the time it is in effect.</summary>
public abstract class ComponentRecord : NamedDirectoryRecord, IDirectoryComponent
{
    public GuidString ComponentGuid { get; set; }

    public DateTime EffectiveFromDate { get; set; } = DateTime.UtcNow;

    public DateTime? EffectiveToDate { get; set; }
}
