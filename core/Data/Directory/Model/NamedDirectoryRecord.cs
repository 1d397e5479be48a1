using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Model;

/// <summary>A directory record with a name, a description, notes and an enabled flag.</summary>
public abstract class NamedDirectoryRecord : DirectoryRecord, INamedDirectoryEntity, INamed, IEnabled
{
    public string Name { get; set; }

    public string Description { get; set; }

    public string Notes { get; set; }

    public bool EnabledFlag { get; set; } = true;

    public bool IsEnabled => EnabledFlag;
}
