/*
 * Declares a read-only note attachment exposing both the file object and its guid, plus a name.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Directory.Entities;

public interface IUserNoteAttachment : IEntity
{
    IFile File { get; }

    GuidString FileGuid { get; }

    string Name { get; }
}
