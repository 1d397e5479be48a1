/*
 * Declares one item posted to a message channel, with a body, attached file guids, a sender, an
 * item type, a send time, metadata and recipient account guids.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Enums;
using ElviLor.Models;

namespace ElviLor.Data.Directory.Entities;

public interface IMessageChannelItem : IEntity
{
    string? Body { get; set; }

    IEnumerable<GuidString> Files { get; set; }

    GuidString? FromUserAccountGuid { get; set; }

    MessageChannelItemType ItemType { get; set; }

    DateTime? LastRead { get; }

    GuidString? MessageChannelGuid { get; set; }

    MetaDataModel MetaData { get; }

    DateTime? Sent { get; set; }

    string? Subject { get; }

    /// <summary>
    /// Tags, Topic, Subject, ToUserAccounts and LastRead are get-only here, while the body, files,
    /// sender, channel and send time can be set.
    /// </summary>
    IEnumerable<string>? Tags { get; }

    string? Topic { get; }

    IEnumerable<GuidString>? ToUserAccounts { get; }
}
