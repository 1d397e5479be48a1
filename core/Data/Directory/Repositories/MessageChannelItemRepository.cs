/*
 * Reads one message channel's items, optionally narrowed to those whose text holds a filter.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class MessageChannelItemRepository : Repository<IMessageChannelItem, Model.MessageChannelItem>, IMessageChannelItemRepository
{
    public MessageChannelItemRepository(DbContext context) : base(context)
    {
    }

    /// <summary>
    /// Keeps the items of the given channel. A null or empty filterText keeps all of them;
    /// otherwise Subject or Body must contain it, ignoring case under the current culture, and a
    /// null Subject or Body is read as empty.
    /// </summary>
    public IQueryable<IMessageChannelItem> GetItemsForChannel(GuidString channelGuid, string filterText) =>
        this.Where(x => x.MessageChannelGuid == channelGuid && (string.IsNullOrEmpty(filterText)
            || (x.Subject ?? "").Contains(filterText, StringComparison.CurrentCultureIgnoreCase)
            || (x.Body ?? "").Contains(filterText, StringComparison.CurrentCultureIgnoreCase))).AsQueryable();
}
