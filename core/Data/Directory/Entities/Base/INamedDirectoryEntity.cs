using ElviLor.Abstractions;

namespace ElviLor.Data.Directory.Entities.Base;

/// <summary>A directory record with a name.</summary>
public interface INamedDirectoryEntity : IDirectoryEntity, INamed
{
}
