/*
 * Stores messages as one row per owner: SendMessage writes an Inbox copy for each recipient and,
 * optionally, a Sent copy for the sender, each with its own attachment rows, then publishes one
 * notification per recipient. Every read and change goes through Mine, so a user only sees or
 * alters rows whose UserAccountGuid is theirs. Attachments refer to stored files by GUID and are
 * joined to those files on read.
 */
using System.Linq.Expressions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Abstractions.Utils;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Model;
using ElviLor.Enums;
using ElviLor.Features.Directory;
using ElviLor.Identity.Feature;
using ElviLor.Managers.Engine;
using ElviLor.Managers.User;
using ElviLor.Notification;

namespace ElviLor.Identity.User.Features;

/// <summary>Messages between users of the directory.</summary>
public class UserMessageFeature : UserFeature, IUserMessageFeature
{
    public UserMessageFeature(IDirectoryCarbonFeature directory) : base(directory)
    {
    }

    /// <summary>
    /// Loads all of the signed-in user's messages into memory; callers filter the list.
    /// </summary>
    private List<UserMessage> Mine()
    {
        var me = Me;
        return Read<UserMessage>(x => x.UserAccountGuid == me);
    }

    public bool SendMessage(string subject, string body, GuidString[] toUserAccountGuids, UserMessageType messageType, UserMessagePriority priority, IEnumerable<GuidString> attachmentFileGuids, bool keepSentCopy)
    {
        // With null or empty recipients, nothing is written or published.
        if (toUserAccountGuids == null || toUserAccountGuids.Length == 0)
            return false;
        var me = Me;
        // The sender's user name, or null when no account is signed in.
        var sender = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager().UserAccount?.UserName;
        // Files are read once, before Write, and shared by every copy.
        var files = ReadFiles(attachmentFileGuids);
        Write(db =>
        {
            foreach (var to in toUserAccountGuids)
            {
                // Example: two recipients with keepSentCopy give four messages, two Inbox and two
                // Sent, each Sent copy naming one recipient; one attachment file then gives four
                // attachment rows.
                foreach (var (owner, folder) in keepSentCopy ? new[] { (to, UserMessageFolder.Inbox), (me, UserMessageFolder.Sent) } : new[] { (to, UserMessageFolder.Inbox) })
                {
                    var message = new UserMessage
                    {
                        Subject = subject, Body = body, CreatedBy = sender, CreatedDate = SystemClock.UtcNow, FromUserAccountGuid = me, ToUserAccountGuid = to,
                        MessageType = messageType, UserMessagePriority = priority, UserMessageFolder = folder, UserAccountGuid = owner,
                        // The sender's own copy is read already.
                        LastRead = folder == UserMessageFolder.Sent ? SystemClock.UtcNow : null
                    };
                    db.Add(message);
                    db.AddRange(files.Select(file => new UserMessageAttachment { UserMessageGuid = message.Guid, FileGuid = file.Guid, Name = file.Name }));
                }
            }
        });
        // Each recipient is told on the engine's event bus, which the host hands on to the user's notifications.
        var manager = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager();
        // UserName is null when the identity feature or the recipient's account is missing; the
        // notification is still published.
        foreach (var to in toUserAccountGuids)
            manager.EventBus.Publish(new UserNotificationModel { UserName = manager.GetFeature<IIdentityCarbonFeature>()?.GetUserAccountByGuid(to)?.UserName, Title = subject, Message = $"From {sender}" });
        return true;
    }

    public IUserMessage GetMessageByGuid(GuidString guid, bool markAsRead)
    {
        // Only the user's own copy is found, so another user's GUID returns null.
        var message = Mine().FirstOrDefault(x => x.Guid == guid);
        if (message == null)
            return null;
        if (markAsRead)
        {
            // Marking happens before attachments load, and it writes even if the message was
            // already read.
            message.LastRead = SystemClock.UtcNow;
            Write(db => db.Update(message));
        }
        var attachments = Read<UserMessageAttachment>(x => x.UserMessageGuid == guid);
        var files = ReadFiles(attachments.Select(x => x.FileGuid));
        // File stays null for an attachment whose file was not returned.
        foreach (var attachment in attachments)
            attachment.File = files.FirstOrDefault(x => x.Guid == attachment.FileGuid);
        message.Attachments = attachments;
        return message;
    }

    public IQueryable<IUserMessage> GetByQuery(Expression<Func<IUserMessage, bool>> query) => Mine().AsQueryable<IUserMessage>().Where(query);

    public IEnumerable<IUserMessage> GetByType(UserMessageType messageType, UserMessageFolder folder, out int total, int page, int pageLength)
    {
        var messages = Mine().Where(x => x.MessageType == messageType && x.UserMessageFolder == folder).OrderByDescending(x => x.CreatedDate).ToList();
        // total counts every match, not just the page returned.
        total = messages.Count;
        // page is zero-based: page 2 with pageLength 10 skips 20 and takes up to 10.
        return messages.Skip(page * pageLength).Take(pageLength).ToList();
    }

    /// <summary>
    /// Shared by the mark and move calls: a missing or foreign GUID is ignored silently.
    /// </summary>
    private void Change(GuidString guid, Action<UserMessage> change)
    {
        if (Mine().FirstOrDefault(x => x.Guid == guid) is { } message)
        {
            change(message);
            Write(db => db.Update(message));
        }
    }

    public void MarkMessageAsRead(GuidString guid) => Change(guid, x => x.LastRead = SystemClock.UtcNow);

    public void MarkMessageAsUnRead(GuidString guid) => Change(guid, x => x.LastRead = null);

    public void MoveToFolder(GuidString guid, UserMessageFolder folder) => Change(guid, x => x.UserMessageFolder = folder);

    public void DeleteMessage(GuidString guid)
    {
        // Attachment rows and the message go in one RemoveRange; the files they refer to stay.
        if (Mine().FirstOrDefault(x => x.Guid == guid) is { } message)
            Write(db => db.RemoveRange(Read<UserMessageAttachment>(x => x.UserMessageGuid == guid).Append<object>(message)));
    }
}
