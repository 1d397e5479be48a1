/*
 * Declares a named directory entity that re-declares Description, Name and Notes as settable
 * members.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Entities;

public interface ITagSet : INamed, IDirectoryEntity
{
    new string Description { get; set; }

    new string Name { get; set; }

    new string Notes { get; set; }
}
