/*
 * Declares a directory entity that can be linked to a contact through an optional guid.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Entities;

public interface IPerson : IDirectoryEntity
{
    GuidString? ContactGuid { get; set; }
}
