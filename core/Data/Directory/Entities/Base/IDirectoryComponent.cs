using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Directory.Entities.Base;

/// <summary>A directory record whose work is done by a registered component.</summary>
public interface IDirectoryComponent : INamedDirectoryEntity, INamed, IEnabled
{
    new string Name { get; set; }

    new string Description { get; set; }

    new string Notes { get; set; }

    new bool EnabledFlag { get; set; }

    GuidString ComponentGuid { get; set; }

    DateTime EffectiveFromDate { get; set; }

    DateTime? EffectiveToDate { get; set; }
}
