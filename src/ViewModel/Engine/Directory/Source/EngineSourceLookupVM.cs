/*
 * Supplies the list of sources for a lookup, read from the directory feature's source repository.
 * GetItems narrows the sources to those whose name contains FilterText, ignoring case, when a
 * filter is set. It records the number of matches in Count, orders them by UpdatedDate and maps
 * each one to a list item through ToListItemModel. Paginate is used instead when IsPaged is on.
 * PostLoad sets Refresh after loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Web.ViewModel.Base.List;

namespace ElviLor.Web.ViewModel.Engine.Directory.Source
{
    public class EngineSourceLookupVM : BaseListVM
    {
        public EngineSourceLookupVM() : base()
        {
            // Paging is off from construction, so GetItems returns every matching source unless
            // IsPaged is set later.
            IsPaged = false;
            IsLoaded = true;
        }
        public override Task PostLoad()
        {
            Refresh = true;
            return Task.CompletedTask;
        }
        /// <summary>
        /// The repository is resolved through the manager's directory feature on every call, and
        /// GetItems treats a null result as having no sources.
        /// </summary>
        public IRepository<ISource> GetContext() => ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager()
                    .GetFeature<IDirectoryCarbonFeature>().GetContext().SourceRepository;

        public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
        {
            IEnumerable<DirectoryListItemModel<string>> items = new List<DirectoryListItemModel<string>>();

            // Without a repository the empty list is returned and Count keeps whatever value it
            // had before.
            if (GetContext() == null)
            {
                return items;
            }
            IEnumerable<ISource> entities = new List<ISource>();
            if (!string.IsNullOrEmpty(FilterText))
            {
                // Matches anywhere in the name under the current culture, ignoring case, so the
                // filter "ab" finds "Cabin". Sources with a null Name are dropped only while a
                // filter is set.
                entities = GetContext().Where(c => c.Name != null && c.Name.IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) != -1);
            }
            else
            {
                entities = GetContext().AsQueryable();
            }

            // Count is taken before paging, so it is the total number of matches and not the size
            // of one page.
            Count = entities.Count();

            if (IsPaged)
            {
                items = Paginate(entities.OrderBy(x => x.UpdatedDate));
            }
            else
            {
                items = entities.OrderBy(x => x.UpdatedDate).Select(ToListItemModel);
            }

            return items;
        }


        /// <summary>
        /// The item key is the source Guid and its text is the Name, or an empty string when Name
        /// is null. The item is marked selected when its Guid equals Key, and sources that do not
        /// implement IEnabled are shown as disabled.
        /// </summary>
        public DirectoryListItemModel<string> ToListItemModel(ISource entity)
        {
            var item = new DirectoryListItemModel<string>(entity.Guid, entity.Name ?? "");
            if (Key == entity.Guid)
            {
                item.IsSelected = true;
            }
            item.Owner = entity.UpdatedBy;
            item.Date = entity.UpdatedDate;

            if (entity is IEnabled enabled)
            {
                item.IsEnabled = enabled.IsEnabled;
            }else
            {
                item.IsEnabled = false;
            }
            return item;
        }

        public virtual IEnumerable<DirectoryListItemModel<string>> Paginate(IEnumerable<ISource> items)
        {
            // currentPage is one-based: with PageSize 10 and page 3, the first 20 sources are
            // skipped and the next 10 are taken.
            return items.Skip(PageSize * (Pagination.currentPage - 1)).Take(PageSize).Select(ToListItemModel);
        }
    }
}
