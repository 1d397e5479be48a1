/*
 * A user's note with name, description, body and creation date. Its attachments are
 * UserNoteAttachment records carrying this note's Guid.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using System.ComponentModel.DataAnnotations.Schema;

namespace ElviLor.Data.Directory.Model;

public class UserNote : Record, IUserNote
{
    /// <summary>
    /// Not stored by EF Core with the note row, so it stays null on read unless filled.
    /// </summary>
    [NotMapped]
    public IEnumerable<IUserNoteAttachment> Attachments { get; set; }

    public string Body { get; set; }

    public DateTime CreatedDate { get; set; }

    public string Description { get; set; }

    public string Name { get; set; }

    /// <summary>The user whose note this is.</summary>
    public GuidString UserAccountGuid { get; set; }
}
