/*
 * A user's copy of a message: sender and recipient accounts, subject and body, type, folder and
 * priority, creation details and last-read time. Attachments are held as UserMessageAttachment
 * records that carry this message's Guid.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Enums;
using System.ComponentModel.DataAnnotations.Schema;

namespace ElviLor.Data.Directory.Model;

public class UserMessage : Record, IUserMessage
{
    /// <summary>
    /// EF Core does not store this with the message row, so it stays null on read unless something
    /// fills it.
    /// </summary>
    [NotMapped]
    public IEnumerable<IUserMessageAttachment> Attachments { get; set; }

    public string Body { get; set; }

    public string CreatedBy { get; set; }

    /// <summary>
    /// Has no default, unlike DirectoryRecord, so a new message stays at DateTime.MinValue until
    /// set.
    /// </summary>
    public DateTime CreatedDate { get; set; }

    public GuidString FromUserAccountGuid { get; set; }

    /// <summary>
    /// Nullable, so an unread message has no read time.
    /// </summary>
    public DateTime? LastRead { get; set; }

    public UserMessageType MessageType { get; set; }

    public string Subject { get; set; }

    public GuidString ToUserAccountGuid { get; set; }

    public UserMessageFolder UserMessageFolder { get; set; }

    public UserMessagePriority UserMessagePriority { get; set; }

    /// <summary>The user whose copy of the message this is: the recipient's in the inbox, the sender's in sent.</summary>
    public GuidString UserAccountGuid { get; set; }
}
