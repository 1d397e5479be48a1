/*
 * Supplies the rows for a paged grid of application proxy records that belong to one application,
 * read from the directory feature's proxy repository reached through the engine manager. GetItems
 * keeps only rows whose ApplicationGuid matches, and also filters on FilterText against Route or
 * ReverseRoute when it is set. It records the total in Count, sorts by Route and, when paged,
 * returns just the current page. Setting EditButton or DeleteButton stores the row key in
 * SelectedKey and then raises OnEdit or OnDelete.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base.Grid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElviLor.Web.ViewModel.Engine.Directory.Application
{
    public class EngineApplicationProxyGridVM : BaseGridVM<GuidString, IApplicationProxy>
    {
        public EngineApplicationEditVM ParentVM { get; set; }

        #region Events

        /// <summary>
        /// Each event starts with an empty delegate, so raising it with no subscribers does
        /// nothing.
        /// </summary>
        public event Action OnEdit = () => { };
        public event Action OnDelete = () => { };
        public event Action OnChanged = () => { };

        #endregion

        public EngineApplicationProxyGridVM()
        {
            IsPaged = true;
            IsLoaded = true;
        }

        #region Overrides

        public override Task PostLoad()
        {
            // Sets Refresh after every load.
            Refresh = true;
            return Task.CompletedTask;
        }
        #endregion
        public IApplicationProxyRepository GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ApplicationProxyRepository;
        }
        public override IApplicationProxy GetItem(GuidString key)
        {
            return GetContext().Find(key);
        }
        public override IEnumerable<IApplicationProxy> GetItems()
        {
            //Get the current items from the database
            IEnumerable<IApplicationProxy> records = new List<IApplicationProxy>();
            // If no repository can be obtained, an empty list comes back and Count and OnChanged
            // are left untouched.
            if (GetContext() == null)
            {
                return records;
            }

            IEnumerable<IApplicationProxy> items = new List<IApplicationProxy>();
            if (!String.IsNullOrEmpty(FilterText))
            {
                // Logic for filtering the applicationProxies goes here.
                items = GetContext().Where(c => ((c.Route ?? "").Contains(FilterText) || (c.ReverseRoute ?? "").Contains(FilterText)) && c.ApplicationGuid == ApplicationGuid);
            }
            else
            {

                items = GetContext().Where(c => c.ApplicationGuid == ApplicationGuid).AsQueryable();
            }


            // Count is taken before paging, so it holds the total of matching rows, not the size
            // of the page.
            Count = items.Count();
            if (IsPaged)
            {
                records = Paginate(items.OrderBy(x => x.Route));
            }
            else
            {
                records = items.OrderBy(x => x.Route);
            }
            OnChanged?.Invoke();
            return records;
        }
        public IEnumerable<IApplicationHostBinding> Paginate(IEnumerable<IApplicationHostBinding> items)
        {
            // Pages are one-based; with PageSize 10 and currentPage 3, it skips 20 rows and takes
            // rows 21 to 30.
            return items.Skip(PageSize * (Pagination.currentPage - 1)).Take(PageSize);
        }

        public GuidString EditButton
        {
            get => Get<GuidString>();
            set
            {
                Set(value);
                // SelectedKey is set before the event fires so handlers read the row that was
                // clicked.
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
                SelectedKey = value;
                OnDelete?.Invoke();
            }

        }

        /// <summary>
        /// Scopes every query in GetItems to a single application.
        /// </summary>
        public GuidString ApplicationGuid { get; set; }
    }
}
