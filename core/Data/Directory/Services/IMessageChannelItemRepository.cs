using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Services;

public interface IMessageChannelItemRepository : IRepository<IMessageChannelItem>
{
    /// <summary>The messages of the channel, those whose subject or body holds the filter text when one is given.</summary>
    IQueryable<IMessageChannelItem> GetItemsForChannel(GuidString channelGuid, string filterText);
}
