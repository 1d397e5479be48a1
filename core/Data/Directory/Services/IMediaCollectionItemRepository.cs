using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Services;

public interface IMediaCollectionItemRepository : IRepository<IMediaCollectionItem>
{
    /// <summary>The items of the collection, those whose name or caption holds the filter text when one is given.</summary>
    IEnumerable<IMediaCollectionItem> GetItemsForCollection(GuidString collectionGuid, string filterText = null);
}
