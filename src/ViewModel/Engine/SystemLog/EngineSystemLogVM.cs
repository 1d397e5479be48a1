using ElviLor.Abstractions.Extensions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Logging.Entities;
using ElviLor.Data.Logging.Services;
using ElviLor.Features.Logging;
using ElviLor.Managers.Engine;
using ElviLor.Models;
using ElviLor.Web.Events;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace ElviLor.Web.ViewModel.Engine.SystemLog
{
    /// <summary>
    /// A view model used for the system log page.
    /// </summary>
    public class EngineSystemLogVM : NotifiableVM<EngineSystemLogVM>
    {
        public int PageSize { get; set; } = 50;
        public EngineSystemLogVM() : base()
        {
            // The pager starts at the current PageSize, and Items copies PageSize back onto it on
            // every read.
            Pagination = new PaginationModel()
            {
                maxPages = 10,
                pageSize = PageSize
            };

            // Moving to another page only re-announces Items; the query runs again the next time
            // Items is read.
            Pagination.OnPage += () =>
            {
                Changed(() => Items);
                this.PushUpdates();

            };

            this.IsPaged = true;
            this.IsLoaded = true;
        }

        /// <summary>
        /// Gets/Sets the system log id for the selected item.
        /// </summary>
        public GuidString SelectedGuid
        {
            get => Get<GuidString>();
            set
            {
                Set(value);

                // The selection is looked up only within the current page of Items, so a guid on
                // another page gives a null SelectedItem.
                if (!value.IsEmpty)
                {
                    SelectedItem = Items.Where(x => x.Guid.Equals(value)).FirstOrDefault();
                }
                else
                {
                    SelectedItem = null;
                }

                Changed(() => SelectedItem);
            }
        }

        /// <summary>
        /// Represents the selected item.
        /// </summary>
        public EngineSystemLogModel SelectedItem
        {
            get => Get<EngineSystemLogModel>();
            set => Set(value);
        }

        /// <summary>
        /// Gets/Sets the key for the selected configuration item
        /// </summary>
        public GuidString Key
        {
            get => Get<GuidString>();
            set => Set(value);
        }

        /// <summary>
        /// Gets/Sets the value for the selected configuration item (key).
        /// </summary>
        public object Value
        {
            get => Get<object>();
            set => Set(value);
        }

        /// <summary>
        /// Gets an enumerable of the currently available system log entries.
        /// </summary>
        public IEnumerable<EngineSystemLogModel> Items
        {
            get
            {
                // This getter runs the query on every read and also updates Count and Pagination
                // as a side effect.
                IEnumerable<EngineSystemLogModel> items = new List<EngineSystemLogModel>();

                IEnumerable<ICarbonLog> queried = new List<ICarbonLog>();

                // Filtering matches the text anywhere in Message, Level or Logger, ignoring case
                // under the current culture.
                if (!string.IsNullOrEmpty(FilterText))
                {
                    // Filtering
                    queried = GetContext().Where(c =>
                            c.Message.IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) != -1
                            || c.Level.IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) != -1
                            || c.Logger.IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) != -1
                            ).OrderByDescending(x => x.LogId)
                        .ThenByDescending(x => x.LogDate);
                }
                else
                {
                    queried = GetContext().AsQueryable();
                }

                if (this.IsPaged)
                {
                    // The order is set again here so that paging always sees the newest LogId
                    // first, filtered or not.
                    items = Paginate(queried.OrderByDescending(x => x.LogId).ThenByDescending(x => x.LogDate));
                }
                else
                {
                    items = queried.OrderByDescending(x => x.LogId).ThenByDescending(x => x.LogDate)
                        .Select(x => new EngineSystemLogModel(x));
                }

                // Count is the total number of matches before paging, so the pager can compute how
                // many pages there are.
                this.Count = queried.Count();
                this.Pagination.totalCount = Count;
                this.Pagination.pageSize = PageSize;

                Changed(() => Pagination);


                return items;
            }
        }

        /// <summary>
        /// Gets/Sets the current applied filter text
        /// </summary>
        public string FilterText
        {
            get => Get<string>();
            set => Set(value);
        }

        public PaginationModel Pagination
        {
            get => Get<PaginationModel>();
            set => Set(value);
        }

        /// <summary>
        /// Sets the current filter action command.
        /// </summary>
        public bool Filter
        {
            get => Get<bool>();
            set
            {
                Set(value);
                Changed(() => Items);
                PushUpdates();
            }
        }

        /// <summary>
        /// Sets the modal to clear the current filter text.
        /// </summary>
        public bool ClearFilter
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // FilterText is cleared before Items is flagged, so the refreshed list is
                // unfiltered.
                FilterText = null;

                Changed(() => Items);
                PushUpdates();
            }
        }

        /// <summary>
        /// Sets the current filter action command to refresh.
        /// </summary>
        public bool Refresh
        {
            get => Get<bool>();
            set
            {
                Set(value);
                Changed(() => Items);
                PushUpdates();
            }
        }

        public bool Previous
        {
            get => Get<bool>();
            set
            {
                Set(value);

                if (!SelectedGuid.IsEmpty)
                {


                    // The page lists the newest first, so this steps to the entry below the
                    // selected one on the current page; at the end of the page the selection stays.
                    var items = Items.ToList();
                    var index = items.FindIndex(x => x.Guid.Equals(SelectedGuid));
                    var item = index >= 0 ? items.ElementAtOrDefault(index + 1) : null;

                    if (item != null)
                    {
                        SelectedGuid = item.Guid;
                    }
                }
            }

        }

        public bool Next
        {
            get => Get<bool>();
            set
            {
                Set(value);

                if (!SelectedGuid.IsEmpty)
                {

                    // This steps to the entry above the selected one, with the same rule of looking
                    // only within the current page.
                    var items = Items.ToList();
                    var index = items.FindIndex(x => x.Guid.Equals(SelectedGuid));
                    var item = index > 0 ? items[index - 1] : null;

                    if (item != null)
                    {
                        SelectedGuid = item.Guid;
                    }
                }
            }
        }

        /// <summary>
        /// Gets/Sets whether the page is paged.
        /// </summary>
        public bool IsPaged { get; set; }

        /// <summary>
        /// Gets the total amount of items in the collection.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Get the log context.
        /// </summary>
        /// <returns></returns>
        public ICarbonLogRepository GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ILoggingCarbonFeature>().GetContext().CarbonLogRepository;
        }

        public override Task PostLoad()
        {
            // Setting Refresh loads the first list once the page has loaded.
            this.Refresh = true;
            return Task.CompletedTask;
        }

        public override void ExecuteVMCommand(ViewModelCommandEventArgs args)
        {
            // The command name is compared without regard to case; any other command is ignored.
            if ("refresh".Equals(args.Command as string, StringComparison.InvariantCultureIgnoreCase))
            {

                this.Changed(() => Items);
                PushUpdates();


            }
        }

        /// <summary>
        /// Paginates collection of items and returns the current view.
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public virtual IEnumerable<EngineSystemLogModel> Paginate(IEnumerable<ICarbonLog> items)
        {
            // currentPage counts from 1: with PageSize 50, page 3 skips 100 entries and takes
            // entries 101 to 150.
            return items.Skip(PageSize * (Pagination.currentPage - 1)).Take(PageSize).Select(x=>new EngineSystemLogModel(x));
        }
    }
}
