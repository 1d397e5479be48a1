/*
 * Lookup list of contacts. GetItems keeps contacts whose title, first name or last name contains
 * FilterText, ignoring case. It records the match count, then sorts by last name and then update
 * date. Each contact becomes a list item labelled last name, comma, first name. Paging is off from
 * the constructor, and when IsPaged is set, Paginate returns one page of the sorted matches.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Models.Engine;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Web.Models;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.ViewModel.Engine.Directory.Contact
{
    public class EngineContactLookupVM : EngineListVM<IContact>
    {
        public EngineContactLookupVM() : base()
        {
            IsPaged = false;
            IsLoaded = true;
        }

        public override IDirectoryRepository<IContact> GetContext()
        {
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ContactRepository;
        }

        public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
        {

            IEnumerable<DirectoryListItemModel<string>> models = new List<DirectoryListItemModel<string>>();

            // A null repository yields an empty list, and Count is left unchanged.
            if (GetContext() == null)
                return models;

            IEnumerable<IContact> baseItems = new List<IContact>();

            // apply filter
            if (!string.IsNullOrEmpty(FilterText))
            {
                // Null names are compared as empty strings, so they never match a non-empty filter
                // and never throw. An empty or null FilterText keeps every contact.
                baseItems = GetContext().Where(x =>
                                                (x.Title ?? "").IndexOf(FilterText, System.StringComparison.CurrentCultureIgnoreCase) != -1 ||
                                                (x.FirstName ?? "").IndexOf(FilterText, System.StringComparison.CurrentCultureIgnoreCase) != -1 ||
                                                (x.LastName ?? "").IndexOf(FilterText, System.StringComparison.CurrentCultureIgnoreCase) != -1);
            }
            else
            {
                baseItems = GetContext().AsQueryable();
            }

            // set count
            Count = baseItems.Count();

            if (IsPaged)
            {
                models = Paginate(baseItems.OrderBy(x => x.LastName).ThenBy(x => x.UpdatedDate));
            }
            else
            {
                models = baseItems.OrderBy(x => x.LastName).ThenBy(x => x.UpdatedDate).Select(ToListItemModel);
            }

            return models;
        }

        public DirectoryListItemModel<string> ToListItemModel(IContact entity)
        {
            // LastName "Smith" and FirstName "Ann" give "Smith, Ann"; a null first name gives
            // "Smith, ".
            var model = new DirectoryListItemModel<string>(entity.Guid, entity.LastName + ", " + entity.FirstName);

            // Marks the row whose guid equals Key, so the current choice shows as selected.
            if (Key == entity.Guid)
                model.IsSelected = true;

            model.Owner = entity.UpdatedBy;
            model.Date = entity.UpdatedDate;

            // Contacts that do not implement IEnabled are listed as disabled.
            if (entity is IEnabled enabledEntity)
                model.IsEnabled = enabledEntity.IsEnabled;
            else
                model.IsEnabled = false;

            return model;
        }

        public virtual IEnumerable<DirectoryListItemModel<string>> Paginate(IEnumerable<IContact> items)
        {
            // currentPage counts from 1: with PageSize 20 and currentPage 3, it skips 40 and takes
            // items 41 to 60 of the sorted matches.
            return items.Skip(PageSize * (Pagination.currentPage - 1)).Take(PageSize).Select(ToListItemModel);
        }
    }
}
