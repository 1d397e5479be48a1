/*
 * Builds the selectable list of variables for a lookup control, unpaged by default. GetItems
 * filters the repository by text, records the match count, and sorts by display value and then
 * update date. It then either pages the sorted list or maps all of it into list items.
 * ToListItemModel carries selection, owner, date and enabled state into each item.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.ViewModel.Engine.Directory.Variable
{
    public class EngineVariableLookupVM : EngineListVM<IVariable>
    {
        public EngineVariableLookupVM()
        {
            IsPaged = false;
            IsLoaded = true;
        }

        public override IDirectoryRepository<IVariable> GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().VariableRepository;
        }

        public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
        {
            IEnumerable<DirectoryListItemModel<string>> items = new List<DirectoryListItemModel<string>>();

            // If no repository is available, the method returns an empty list and leaves Count
            // unchanged.
            if (GetContext() == null) { return items; }

            IEnumerable<IVariable> entities = new List<IVariable>();

            // Case-insensitive substring match across DisplayValue, VariableMask and VariableType,
            // with null fields treated as empty. For example, the filter "dat" matches a display
            // value of "UpdateDate".
            if (!string.IsNullOrEmpty(FilterText))
            {
                entities = GetContext().Where(c => (c.DisplayValue ?? "").ToLower().IndexOf(FilterText.ToLower()) != -1
                    || (c.VariableMask ?? "").ToLower().IndexOf(FilterText.ToLower()) != -1
                    || (c.VariableType ?? "").ToLower().IndexOf(FilterText.ToLower()) != -1
                    );
            }
            else
            {
                entities = GetContext().AsQueryable();
            }

            // Count is the number of matches before paging, so a pager can show the full total.
            Count = entities.Count();

            if (IsPaged)
            {
                // Sorting happens before paging, so each page takes a stable slice of the ordered
                // results.
                items = Paginate(entities.OrderBy(x => x.DisplayValue).ThenBy(x => x.UpdatedDate));
            }
            else
            {
                items = entities.OrderBy(x => x.DisplayValue).ThenBy(x => x.UpdatedDate).Select(ToListItemModel);
            }

            return items;
        }

        public DirectoryListItemModel<string> ToListItemModel(IVariable entity)
        {
            var item = new DirectoryListItemModel<string>(entity.Guid, entity.DisplayValue ?? "");

            // Marks the item whose guid equals the current Key as selected.
            if (Key == entity.Guid) { item.IsSelected = true; }

            item.Owner = entity.UpdatedBy;

            item.Date = entity.UpdatedDate;

            // Entities that do not implement IEnabled are shown as disabled.
            if (entity is Abstractions.IEnabled enabled)
            {
                item.IsEnabled = enabled.IsEnabled;
            }
            else
            {
                item.IsEnabled = false;
            }

            return item;
        }

        public virtual IEnumerable<DirectoryListItemModel<string>> Paginate(IEnumerable<IVariable> items)
        {
            // currentPage is treated as 1-based. For example, page 3 with a PageSize of 10 skips
            // 20 records and takes 10.
            return items.Skip(PageSize * (Pagination.currentPage - 1)).Take(PageSize).Select(ToListItemModel);
        }
    }
}
