/*
 * Links a file to a user note by their Guids, under a display name.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using System.ComponentModel.DataAnnotations.Schema;

namespace ElviLor.Data.Directory.Model;

public class UserNoteAttachment : Record, IUserNoteAttachment
{
    /// <summary>
    /// Not stored by EF Core; only FileGuid is persisted, so File must be loaded separately.
    /// </summary>
    [NotMapped]
    public IFile File { get; set; }

    public GuidString FileGuid { get; set; }

    public string Name { get; set; }

    public GuidString UserNoteGuid { get; set; }
}
