using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class MediaCollectionItemRepository : Repository<IMediaCollectionItem, Model.MediaCollectionItem>, IMediaCollectionItemRepository
{
    public MediaCollectionItemRepository(DbContext context) : base(context)
    {
    }
}
