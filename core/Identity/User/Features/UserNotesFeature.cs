/*
 * Keeps notes per signed-in user, with attachment rows that refer to stored files. Ownership is
 * checked through Mine before every update or delete, and attachment rows are added through Attach
 * inside the same Write as the note change.
 */
using System.Linq.Expressions;
using ElviLor.Abstractions.Exceptions;
using ElviLor.Abstractions.Types;
using ElviLor.Abstractions.Utils;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Model;
using ElviLor.Features.Directory;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Identity.User.Features;

/// <summary>Notes of the signed-in user; an attachment refers to a stored file.</summary>
public class UserNotesFeature : UserFeature, IUserNotesFeature
{
    public UserNotesFeature(IDirectoryCarbonFeature directory) : base(directory)
    {
    }

    private List<UserNote> Mine()
    {
        var me = Me;
        return Read<UserNote>(x => x.UserAccountGuid == me);
    }

    public IQueryable<IUserNote> GetByQuery(Expression<Func<IUserNote, bool>> query) => AsQueryable().Where(query);

    /// <summary>
    /// Loads every note of the user, then queries them in memory.
    /// </summary>
    public IQueryable<IUserNote> AsQueryable() => Mine().AsQueryable<IUserNote>();

    public IUserNote GetNoteByGuid(GuidString guid)
    {
        var note = Mine().FirstOrDefault(x => x.Guid == guid);
        if (note != null)
        {
            var attachments = Read<UserNoteAttachment>(x => x.UserNoteGuid == guid);
            var files = ReadFiles(attachments.Select(x => x.FileGuid));
            foreach (var attachment in attachments)
                attachment.File = files.FirstOrDefault(x => x.Guid == attachment.FileGuid);
            note.Attachments = attachments;
        }
        return note;
    }

    public bool AddNote(string name, string body, GuidString parentGuid, out IUserNote note, IEnumerable<GuidString> attachmentFileGuids)
    {
        // Always returns true; the stored note comes back through note.
        var added = new UserNote { Name = name, Body = body, CreatedDate = SystemClock.UtcNow, UserAccountGuid = Me };
        Write(db =>
        {
            db.Add(added);
            Attach(db, added.Guid, attachmentFileGuids);
        });
        note = added;
        return true;
    }

    /// <summary>
    /// Adds one attachment row per file that ReadFiles returns, carrying the file's name.
    /// </summary>
    private void Attach(DbContext db, GuidString noteGuid, IEnumerable<GuidString> fileGuids)
    {
        var files = ReadFiles(fileGuids);
        db.AddRange(files.Select(file => new UserNoteAttachment { UserNoteGuid = noteGuid, FileGuid = file.Guid, Name = file.Name }));
    }

    public void UpdateNote(IUserNote note, IEnumerable<GuidString> attachmentFileGuids)
    {
        // A note of another user, or one not yet stored, is refused before anything is written.
        if (Mine().All(x => x.Guid != note.Guid))
            throw new CarbonException("The note is not one of yours.");
        // Read before Write, so the removal and addition below both work from the stored set.
        var kept = Read<UserNoteAttachment>(x => x.UserNoteGuid == note.Guid);
        Write(db =>
        {
            db.Update(note);
            // Example: stored files A and B with a new list of B and C remove A's row, keep B's
            // and add C. A null list removes every row.
            db.RemoveRange(kept.Where(x => attachmentFileGuids?.Contains(x.FileGuid) != true));
            Attach(db, note.Guid, attachmentFileGuids?.Except(kept.Select(x => x.FileGuid)));
        });
    }

    public void DeleteNote(GuidString guid, bool deleteFiles)
    {
        // A foreign or unknown GUID returns quietly.
        if (Mine().FirstOrDefault(x => x.Guid == guid) is not { } note)
            return;
        var attachments = Read<UserNoteAttachment>(x => x.UserNoteGuid == guid);
        Write(db =>
        {
            db.RemoveRange(attachments);
            // deleteFiles also removes the file records, not just the attachment rows.
            if (deleteFiles)
                db.RemoveRange(ReadFiles(attachments.Select(x => x.FileGuid)));
            db.Remove(note);
        });
    }
}
