using ElviLor.Abstractions;

namespace ElviLor.Data.Directory.Entities.Base;

/// <summary>A directory record with a name, which its editor writes, and an enabled flag.</summary>
public interface INamedDirectoryEntity : IDirectoryEntity, INamed, IEnabled
{
    new string Name { get; set; }

    new string Description { get; set; }

    new string Notes { get; set; }

    new bool EnabledFlag { get; set; }
}
