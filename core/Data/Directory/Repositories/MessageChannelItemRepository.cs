using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class MessageChannelItemRepository : Repository<IMessageChannelItem, Model.MessageChannelItem>, IMessageChannelItemRepository
{
    public MessageChannelItemRepository(DbContext context) : base(context)
    {
    }
}
