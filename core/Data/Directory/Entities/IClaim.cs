using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Entities;

/// <summary>A claim type of the directory.</summary>
public interface IClaim : INamed, IDirectoryEntity
{
}
