using System.Linq.Expressions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Identity.User.Features;

/// <summary>The signed-in user's notes and the files attached to them.</summary>
public interface IUserNotesFeature
{
    IQueryable<IUserNote> GetByQuery(Expression<Func<IUserNote, bool>> query);

    IQueryable<IUserNote> AsQueryable();

    IUserNote GetNoteByGuid(GuidString guid);

    bool AddNote(string name, string body, GuidString parentGuid, out IUserNote note, IEnumerable<GuidString> attachmentFileGuids);

    /// <summary>Saves the note; its attachments become the given files.</summary>
    void UpdateNote(IUserNote note, IEnumerable<GuidString> attachmentFileGuids);

    /// <summary>Deletes the note, and the attached files too when deleteFiles.</summary>
    void DeleteNote(GuidString guid, bool deleteFiles);
}
