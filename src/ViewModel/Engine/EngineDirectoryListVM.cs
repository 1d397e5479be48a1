/*
 * Abstract list view model that turns directory entities from GetContext into list items. It
 * filters by name, counts the matches, sorts by name then update date, and pages when IsPaged is
 * set. PostLoad sets Refresh so the list is rebuilt after loading. A null context yields an empty
 * list.
 */
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base.List;
using System.Threading.Tasks;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Data.Directory.Services.Base;

namespace ElviLor.Web.ViewModel.Engine;

public abstract class EngineDirectoryListVM<TEntity> : BaseListVM
    where TEntity : class, IDirectoryEntity, INamed
{
    public override Task PostLoad()
    {
        Refresh = true;
        return Task.CompletedTask;
    }

    public virtual IDirectoryRepository<TEntity> GetContext()
    {
        return default;
    }

    public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
    {
        IEnumerable<DirectoryListItemModel<string>> itemsModel = new List<DirectoryListItemModel<string>>();

        if (GetContext() is null) return itemsModel;

        IEnumerable<TEntity> entities = new List<TEntity>();

        if (!string.IsNullOrEmpty(FilterText))
        {
            // This is a case-insensitive substring match: filter "ab" matches the name "Cabin".
            entities = GetContext().Where(c => c.Name.ToLower().IndexOf(this.FilterText.ToLower()) != -1);
        }
        else
        {
            entities = GetContext().AsQueryable();
        }


        // Count is the total number of matches before paging, so the pager sees the full size.
        this.Count = entities.Count();

        if (IsPaged)
        {
            // Paging comes after sorting, so each page holds a stable slice of the ordered list.
            itemsModel = Paginate(entities
                .OrderBy(x => x.Name)
                .ThenBy(x => x.UpdatedDate));
        }
        else
        {
            itemsModel = entities
                .OrderBy(x => x.Name)
                .ThenBy(x => x.UpdatedDate)
                .Select(ToListItemModel);
        }

        return itemsModel;
    }

    public DirectoryListItemModel<string> ToListItemModel(TEntity entity)
    {
        var model = new DirectoryListItemModel<string>(entity.Guid, entity.Name)
        {
        };

        // An item is marked selected when its guid equals the current Key.
        if (Key == entity.Guid)
        {
            model.IsSelected = true;
        }

        model.Description = entity.Description;
        model.Owner = entity.UpdatedBy;
        model.Date = entity.UpdatedDate;

        // Entities that do not implement IEnabled are shown as disabled.
        if (entity is IEnabled)
        {
            model.IsEnabled = (entity as IEnabled).IsEnabled;
        }
        else
        {
            model.IsEnabled = false;
        }

        return model;
    }

    public virtual IEnumerable<DirectoryListItemModel<string>> Paginate(IEnumerable<TEntity> items)
    {
        // currentPage is 1-based: with PageSize 10 and page 3, it skips 20 and takes items 21 to
        // 30.
        return items
            .Skip(PageSize * (Pagination.currentPage - 1))
            .Take(PageSize)
            .Select(ToListItemModel);
    }
}
