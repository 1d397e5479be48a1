/*
 * Lists time zones from the directory context's TimeZoneRepository for a lookup, optionally
 * filtered by name and ordered by UTC offset. GetItems builds the query, sets Count from the
 * filtered set, then maps records through ToListItemModel either all at once or one page at a time
 * via Paginate. Paging is off from construction, and PostLoad only sets Refresh.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base.List;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElviLor.Web.ViewModel.Engine.Directory.Timezone
{
    public class EngineTimeZoneLookupVM : BaseListVM
    {
        #region Constructors

        public EngineTimeZoneLookupVM()
        {
            // Unpaged, so GetItems returns every matching zone.
            IsPaged = false;
            IsLoaded = true;
        }

        #endregion Constructors

        #region Methods

        public override Task PostLoad()
        {
            Refresh = true;
            return Task.CompletedTask;
        }

        public IRepository<ITimeZone> GetContext()
        {
            // GetItems calls this up to three times, each going through the full manager chain.
            return Abstractions.Managers.BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<Features.Directory.IDirectoryCarbonFeature>().GetContext().TimeZoneRepository;
        }

        public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
        {
            IEnumerable<DirectoryListItemModel<string>> items = new List<DirectoryListItemModel<string>>();

            // A null repository yields an empty list.
            if (GetContext() == null)
                return items;

            IEnumerable<ITimeZone> records = new List<ITimeZone>();

            if (!string.IsNullOrEmpty(FilterText))
            {
                // Case-insensitive substring match on Name under the current culture, e.g.
                // "pacific" matches "Pacific Standard Time"; the items display DisplayName.
                records = GetContext().Where(c => c.Name.IndexOf(FilterText, System.StringComparison.CurrentCultureIgnoreCase) != -1);
            }
            else
            {
                records = GetContext().AsQueryable();
            }

            // Counted before paging, so Count is the total number of matches, not the size of the
            // page.
            Count = records.Count();

            if (IsPaged)
            {
                items = Paginate(records.OrderBy(x => x.UtcOffset));
            }
            else
            {
                items = records.OrderBy(x => x.UtcOffset).Select(ToListItemModel);
            }

            return items;
        }

        public DirectoryListItemModel<string> ToListItemModel(ITimeZone entity)
        {
            var model = new DirectoryListItemModel<string>(entity.Guid, entity.DisplayName ?? string.Empty);

            if (Key == entity.Guid)
                model.IsSelected = true;

            model.Owner = entity.UpdatedBy;
            model.Date = entity.UpdatedDate;

            // Entities not implementing IEnabled show as disabled.
            if (entity is IEnabled x)
            {
                model.IsEnabled = x.IsEnabled;
            }
            else
            {
                model.IsEnabled = false;
            }

            return model;
        }

        public virtual IEnumerable<DirectoryListItemModel<string>> Paginate(IEnumerable<ITimeZone> items)
        {
            // Pages are 1-based: with PageSize 20 and currentPage 3 it skips 40 and takes 20.
            return items.Skip(PageSize * (Pagination.currentPage - 1))
                .Take(PageSize)
                .Select(ToListItemModel);
        }

        #endregion Methods
    }
}
