/*
 * Declares a message between two user accounts with a subject, body, type, folder and priority;
 * attachments, creator, creation date and last-read time are get-only.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Enums;

namespace ElviLor.Data.Directory.Entities;

public interface IUserMessage : IEntity
{
    IEnumerable<IUserMessageAttachment> Attachments { get; }

    string Body { get; set; }

    string CreatedBy { get; }

    DateTime CreatedDate { get; }

    GuidString FromUserAccountGuid { get; set; }

    DateTime? LastRead { get; }

    UserMessageType MessageType { get; set; }

    string Subject { get; set; }

    GuidString ToUserAccountGuid { get; set; }

    /// <summary>
    /// Folder and priority are settable apart from the content, so a message can be refiled or
    /// re-prioritised without touching its body.
    /// </summary>
    UserMessageFolder UserMessageFolder { get; set; }

    UserMessagePriority UserMessagePriority { get; set; }
}
