/*
 * Supplies a paged grid of IP filter records for a single application, read from the directory
 * feature's filter repository. GetItems keeps only rows whose ApplicationGuid matches and, when
 * FilterText is set, only those whose blacklist or whitelist contains it. It then stores the total
 * in Count, pages the result and raises OnChanged. The edit and delete button properties store the
 * clicked key in SelectedKey and then raise OnEdit or OnDelete, which the owning view model
 * handles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElviLor.Abstractions.Database;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Common.Middleware;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base.Grid;

namespace ElviLor.Web.ViewModel.Engine.Directory.Application
{
    public class EngineApplicationFiltersGridVM : BaseGridVM<GuidString, IApplicationIPFilter>
    {
        public EngineApplicationEditVM ParentVM { get; set; }

        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers does nothing.
        /// </summary>
        public event Action OnEdit = () => { };
        public event Action OnDelete = () => { };
        public event Action OnChanged = () => { };

        public EngineApplicationFiltersGridVM()
        {
            IsPaged = true;
            IsLoaded = true;
        }

        public override Task PostLoad()
        {
            Refresh = true;

            return Task.CompletedTask;
        }

        /// <summary>
        /// The repository is looked up through the manager on every call, so GetItems resolves it
        /// twice per load.
        /// </summary>
        public IApplicationIPFilterRepository GetContext()       
            => ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ApplicationIPFilterRepository;
        
        public override IApplicationIPFilter GetItem(GuidString key) => GetContext().Find(key);
        public override IEnumerable<IApplicationIPFilter> GetItems()
        {
            IEnumerable<IApplicationIPFilter> items = new List<IApplicationIPFilter>();

            // Without a repository the grid gets no rows, and Count and OnChanged are left
            // untouched.
            if (GetContext() == null) return items;

            IEnumerable<IApplicationIPFilter> filteredItems = new List<IApplicationIPFilter>();

            // Matching uses string.Contains, which is case-sensitive, and a null Blacklist or
            // Whitelist is read as empty: a row with Blacklist "ab" and a null Whitelist matches
            // FilterText "b" but not "B".
            if (!string.IsNullOrEmpty(FilterText))
            {
                filteredItems = GetContext().Where(_ => ((_.Blacklist ?? "").Contains(FilterText) || (_.Whitelist ?? "").Contains(FilterText)) && _.ApplicationGuid == ApplicationGuid);
            }
            else
            {
                filteredItems = GetContext().Where(_ => _.ApplicationGuid == ApplicationGuid).AsQueryable();
            }

            // Count is taken before paging, so it holds the total number of matching rows rather
            // than the size of one page.
            Count = filteredItems.Count();

            if (IsPaged)
            {
                items = Paginate(filteredItems);
            }
            else
            {
                items = filteredItems;
            }

            // Raised on every load; the owning view model turns it into its own change
            // notification.
            OnChanged?.Invoke();

            return items;
        }

        /// <summary>
        /// Returns one page, with currentPage counted from 1: with PageSize 10 and currentPage 3 it
        /// skips 20 items and takes the next 10.
        /// </summary>
        public IEnumerable<IApplicationHostBinding> Paginate(IEnumerable<IApplicationHostBinding> items)
        {
            return items.Skip(PageSize * (Pagination.currentPage - 1)).Take(PageSize);
        }

        public GuidString EditButton
        {
            get => Get<GuidString>();
            set
            {
                Set(value);

                // SelectedKey is set before OnEdit fires because the handler reads it to choose
                // the record to open.
                SelectedKey = value;

                OnEdit?.Invoke();
            }
        }
        
        public GuidString DeleteButton
        {
            get => Get<GuidString>();
            set
            {
                Set(value);

                // SelectedKey is set first here too, since the delete handler looks up the record
                // by that key.
                SelectedKey = value;

                OnDelete?.Invoke();
            }
        }

        /// <summary>
        /// Rows are limited to filters whose ApplicationGuid equals this value.
        /// </summary>
        public GuidString ApplicationGuid { get; set; }
    }
}
