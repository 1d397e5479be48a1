/*
 * Lists the rewrite rules of one application for a paged grid. GetItems resolves the directory
 * feature's rewrite repository and keeps only rows whose ApplicationGuid matches. If FilterText is
 * set, it also keeps only rows whose Regex or Replacement contains it. It then records the match
 * total in Count, orders by Sequence, takes the current page and raises OnChanged. The edit and
 * delete buttons only store the chosen key in SelectedKey and raise OnEdit or OnDelete; the
 * subscriber does the actual editing or removal.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base.Grid;
using ElviLor.Web.ViewModel.Engine.Directory.Application;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElviLor.Web.ViewModel.Engine.Directory.Application
{
    public class EngineApplicationRewriteGridVM : BaseGridVM<GuidString, IApplicationRewrite>
    {
        public EngineApplicationEditVM ParentVM { get; set; }
        /// <summary>
        /// Each event starts with an empty handler, so raising it works even with no subscriber.
        /// </summary>
        public event Action OnEdit = () => { };
        public event Action OnDelete = () => { };
        public event Action OnChanged = () => { };

        public EngineApplicationRewriteGridVM() : base()
        {
            IsPaged = true;
            IsLoaded = true;
        }

        /// <summary>
        /// Perform any model after-processing step here.
        /// </summary>
        public override Task PostLoad()
        {
            // Only flags the grid for refresh; no data is loaded here.
            Refresh = true;

            return Task.CompletedTask;
        }

        public IApplicationRewriteRepository GetContext()
        {
            // The repository is resolved through the manager chain on every call and is not
            // cached, so GetItems walks the chain up to three times.
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Directory.IDirectoryCarbonFeature>().GetContext().ApplicationRewriteRepository;
        }

        public override IApplicationRewrite GetItem(GuidString key)
        {
            return GetContext().Find(key);
        }

        public override IEnumerable<IApplicationRewrite> GetItems()
        {
            IEnumerable<IApplicationRewrite> result = new List<IApplicationRewrite>();
            // With no repository, an empty list is returned, and Count and OnChanged are left
            // untouched.
            if (GetContext() == null)
            {
                return result;
            }

            IEnumerable<IApplicationRewrite> entities = new List<IApplicationRewrite>();

            if (!string.IsNullOrEmpty(FilterText))
            {
                entities = GetContext()
                .Where(c =>
                (
                 c.Regex.Contains(FilterText)
                || c.Replacement.Contains(FilterText)
                )
                && c.ApplicationGuid == ApplicationGuid).AsQueryable();
            }
            else
            {
                entities = GetContext()
                .Where(c =>
                c.ApplicationGuid == ApplicationGuid).AsQueryable();
            }
            // Count is the total number of matches before paging, so the pager can work out the
            // page count.
            Count = entities.Count();

            if (IsPaged)
            {
                // Sorting before paging keeps each page's contents stable by Sequence.
                result = Paginate(entities.OrderBy(x => x.Sequence));
            }
            else
            {
                result = entities.OrderBy(x => x.Sequence);
            }

            OnChanged?.Invoke();

            return result;
        }

        public IEnumerable<IApplicationHostBinding> Paginate(IEnumerable<IApplicationHostBinding> items)
        {
            // currentPage is 1-based: with PageSize 10 and currentPage 3, it skips 20 rows and
            // returns rows 21 to 30.
            return items.Skip((PageSize * (Pagination.currentPage - 1))).Take(PageSize);
        }

        #region Action Area

        public GuidString EditButton
        {
            get { return Get<GuidString>(); }
            set
            {
                Set(value);
                // SelectedKey is set before OnEdit fires, so handlers read the new key.
                SelectedKey = value;
                OnEdit?.Invoke();
            }
        }

        public GuidString DeleteButton
        {
            get { return Get<GuidString>(); }
            set
            {
                Set(value);
                SelectedKey = value;
                OnDelete?.Invoke();
            }
        }
        #endregion

        /// <summary>
        /// The application key that scopes every query in GetItems.
        /// </summary>
        public GuidString ApplicationGuid { get; set; }
    }
}
