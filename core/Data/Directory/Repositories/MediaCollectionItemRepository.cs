/*
 * Repository of media collection items with a lookup of one collection's items, optionally
 * narrowed by text.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class MediaCollectionItemRepository : Repository<IMediaCollectionItem, Model.MediaCollectionItem>, IMediaCollectionItemRepository
{
    public MediaCollectionItemRepository(DbContext context) : base(context)
    {
    }

    /// <summary>
    /// Selects items whose MediaCollectionGuid equals collectionGuid. If filterText is null or
    /// empty, all of them are returned. Otherwise an item is kept when Name or Caption contains it,
    /// ignoring case under the current culture and treating null as empty. ToList returns a fixed
    /// list.
    /// </summary>
    public IEnumerable<IMediaCollectionItem> GetItemsForCollection(GuidString collectionGuid, string filterText = null) =>
        this.Where(x => x.MediaCollectionGuid == collectionGuid && (string.IsNullOrEmpty(filterText)
            || (x.Name ?? "").Contains(filterText, StringComparison.CurrentCultureIgnoreCase)
            || (x.Caption ?? "").Contains(filterText, StringComparison.CurrentCultureIgnoreCase))).ToList();
}
