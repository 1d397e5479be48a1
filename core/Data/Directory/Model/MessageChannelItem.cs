/*
 * One item posted in a message channel: subject, topic and body, sender and recipient account
 * Guids, attached file Guids, tags, metadata, and sent and last-read times.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Enums;
using ElviLor.Models;

namespace ElviLor.Data.Directory.Model;

public class MessageChannelItem : Record, IMessageChannelItem
{
    public string? Body { get; set; }

    public IEnumerable<GuidString> Files { get; set; }

    public GuidString? FromUserAccountGuid { get; set; }

    public MessageChannelItemType ItemType { get; set; }

    public DateTime? LastRead { get; set; }

    /// <summary>
    /// Nullable, so an item can exist without a channel Guid.
    /// </summary>
    public GuidString? MessageChannelGuid { get; set; }

    public MetaDataModel MetaData { get; set; }

    public DateTime? Sent { get; set; }

    public string? Subject { get; set; }

    public IEnumerable<string>? Tags { get; set; }

    public string? Topic { get; set; }

    /// <summary>
    /// Recipients are a nullable collection of account Guids, so an item can name none or many.
    /// </summary>
    public IEnumerable<GuidString>? ToUserAccounts { get; set; }
}
