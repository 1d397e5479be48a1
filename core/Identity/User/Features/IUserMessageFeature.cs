using System.Linq.Expressions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Enums;

namespace ElviLor.Identity.User.Features;

/// <summary>The signed-in user's messages: each user keeps a copy in a folder of its own.</summary>
public interface IUserMessageFeature
{
    /// <summary>Puts the message in each recipient's inbox, and in the sender's sent folder when keepSentCopy.</summary>
    bool SendMessage(string subject, string body, GuidString[] toUserAccountGuids, UserMessageType messageType, UserMessagePriority priority, IEnumerable<GuidString> attachmentFileGuids, bool keepSentCopy);

    IUserMessage GetMessageByGuid(GuidString guid, bool markAsRead);

    IQueryable<IUserMessage> GetByQuery(Expression<Func<IUserMessage, bool>> query);

    /// <summary>One page (from 0) of a folder, newest first, and how many messages the folder holds.</summary>
    IEnumerable<IUserMessage> GetByType(UserMessageType messageType, UserMessageFolder folder, out int total, int page, int pageLength);

    void MarkMessageAsRead(GuidString guid);

    void MarkMessageAsUnRead(GuidString guid);

    void MoveToFolder(GuidString guid, UserMessageFolder folder);

    void DeleteMessage(GuidString guid);
}
