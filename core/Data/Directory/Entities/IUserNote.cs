/*
 * Declares a user note with a settable name and body, and get-only attachments, description and
 * creation date.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Directory.Entities;

public interface IUserNote : IEntity
{
    IEnumerable<IUserNoteAttachment> Attachments { get; }

    string Body { get; set; }

    DateTime CreatedDate { get; }

    string Description { get; }

    string Name { get; set; }
}
