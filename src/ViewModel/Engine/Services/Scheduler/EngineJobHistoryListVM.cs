/*
 * Loads job run history from a SQL query built from the current filters and shows the result as a
 * page of JobHistoryDTO items. Setting a filter, the page, Refresh or a job Guid rebuilds the list
 * in the same order each time: store the value, rebuild Items with GetItems, raise the change for
 * Items, flip PushChanges and raise that too, then call PushUpdates so the bound view redraws.
 * GetItems also keeps the shared Pagination model's totalCount and pageSize in step with the
 * query. Selection lives in each DTO's IsSelected flag, and a rebuild sets that flag again.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Logging;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Managers;
using ElviLor.Managers.Engine;
using ElviLor.Managers.Logging;
using ElviLor.Models;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
namespace ElviLor.Web.ViewModel.Engine.Services.Scheduler
{
    /// <summary>
    /// For use cases where we don't need to edit/update the Entity components. 
    /// </summary>
    public class EngineJobHistoryListVM : NotifiableVM<EngineJobHistoryListVM>
    {
        private static readonly ILog s_logger = LogManager.GetLogger(typeof(EngineJobHistoryListVM));

        internal IJob Job;
        /// <summary>
        /// Raised by the ShowAllHistory setter. EngineJobHistoryMasterVM subscribes to it to cancel
        /// the edit and clear the job filter.
        /// </summary>
        public Action OnShowAllHistory;

        /// <summary>
        /// Passes a null job, so this constructor still builds Pagination and loads the first page.
        /// </summary>
        public EngineJobHistoryListVM() : this(null)
        {
        }

        /// <summary>
        /// Rows per page. Paginate reads it on every call, and GetItems copies it into
        /// Pagination.pageSize when the two differ, so a new value takes effect on the next
        /// rebuild.
        /// </summary>
        public int PageSize { get; set; } = 10;

        /// <summary>
        /// Starts as an empty delegate, so SelectedGuid can call OnChanged() without a null check.
        /// </summary>
        public event Action OnChanged = () => { };

        public EngineJobHistoryListVM(IJob job)
        {
            Job = job;

            // Pagination must exist before the first GetItems call, because GetItems and Paginate
            // read currentPage, totalCount and pageSize from it.
            Pagination = new PaginationModel
            {
                maxPages = 10,
                pageSize = PageSize,
            };

            // Runs when the view picks another page. Paginate then reads the new currentPage.
            Pagination.OnPage += () =>
            {
                Items = GetItems();
                // PushChanges carries no data. Toggling it gives the view a fresh value change
                // that it can react to.
                PushChanges = !PushChanges;
                Changed(() => Items);
                Changed(() => PushChanges);
                PushUpdates();
            };

            FilterByVM = new HistoryListFilterByVM();
            // IsPaged must be true before the first GetItems call, so the first load is cut to one
            // page and does not build DTOs for every row.
            IsPaged = true;
            IsLoaded = true;
            Items = GetItems();
            Changed(() => Items);
            PushChanges = !PushChanges;
            Changed(() => PushChanges);
            PushUpdates();
        }

        public override Task PostLoad()
        {
            PushUpdates();
            return Task.CompletedTask;
        }

        public HistoryListFilterByVM FilterByVM
        {
            get => Get<HistoryListFilterByVM>();
            set => Set(value);
        }

        /// <summary>
        /// Matches Success, Fail or InProgress, ignoring case. Any other non-empty value adds no
        /// status condition, so all runs are shown.
        /// </summary>
        public string FilterBy
        {
            get => Get<string>();
            set
            {
                Set(value);
                Items = GetItems();
                Changed(() => Items);
                PushChanges = !PushChanges;
                Changed(() => PushChanges);
                PushUpdates();
            }
        }

        public PaginationModel Pagination
        {
            get => Get<PaginationModel>();
            set => Set(value);
        }

        public bool PushChanges { get; set; }

        public bool IsPaged { get; set; }

        public int Count { get; set; }

        /// <summary>
        /// Free text that FilterSql matches as a substring against six text columns. Null or empty
        /// drops the condition.
        /// </summary>
        public string FilterText
        {
            get => Get<string>();
            set
            {
                Set(value);
                Items = GetItems();
                Changed(() => Items);
                PushChanges = !PushChanges;
                Changed(() => PushChanges);
                PushUpdates();
            }
        }

        /// <summary>
        /// Does not query by itself. The master VM's handler sets JobGuid to empty, and that setter
        /// reruns the query.
        /// </summary>
        public bool ShowAllHistory
        {
            get => Get<bool>();
            set
            {
                Set(value);
                OnShowAllHistory?.Invoke();
            }
        }

        /// <summary>
        /// The value stored does not matter; any assignment reruns the query with the current
        /// filters and page. The master VM sets it when the edit VM raises OnRefresh.
        /// </summary>
        public bool Refresh
        {
            get => Get<bool>();
            set
            {
                Set(value);
                Items = GetItems();
                Changed(() => Items);
                PushChanges = !PushChanges;
                Changed(() => PushChanges);
                PushUpdates();
            }
        }

        public JobHistoryDTO SelectedItem
        {
            get => Get<JobHistoryDTO>();
            set => Set(value);
        }

        /// <summary>
        /// Narrows the list to the single run with this Guid. An empty Guid removes the condition.
        /// </summary>
        public GuidString JobHistoryGuid
        {
            get => Get<GuidString>();
            set
            {
                Set(value);
                Items = GetItems();
                Changed(() => Items);
                PushChanges = !PushChanges;
                Changed(() => PushChanges);
                PushUpdates();
            }
        }

        /// <summary>
        /// Narrows the list to the runs of one job. Setting GuidString.Empty drops the condition
        /// and shows every job again.
        /// </summary>
        public GuidString JobGuid
        {
            get => Get<GuidString>();
            set
            {
                Set(value);
                Items = GetItems();
                Changed(() => Items);
                PushChanges = !PushChanges;
                Changed(() => PushChanges);
                PushUpdates();
            }
        }

        /// <summary>
        /// Finds the run with this Guid on the current page and filters the list to that run's job.
        /// If the Guid is empty or not on the page, only the stored value changes. The foreach
        /// keeps enumerating the sequence it started with even though Items is reassigned inside
        /// it.
        /// </summary>
        public GuidString SelectedJobGuid
        {
            get => Get<GuidString>();
            set
            {
                Set(value);
                if (!value.IsEmpty)
                {
                    foreach (var item in Items)
                    {
                        if (item.Guid.Equals(value))
                        {
                            JobGuid = item.JobGuid;
                            Items = GetItems();
                            Changed(() => Items);
                            PushChanges = !PushChanges;
                            Changed(() => PushChanges);
                            PushUpdates();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Clears IsSelected on every item of the page and sets it on the match, which also becomes
        /// SelectedItem. If nothing matches, no item is flagged and SelectedItem keeps its previous
        /// value. The master VM watches PropertyChanged for this name to load the run into the edit
        /// VM.
        /// </summary>
        public GuidString SelectedGuid
        {
            get => Get<GuidString>();
            set
            {
                Set(value);
                if (!value.IsEmpty)
                {
                    foreach (var item in Items)
                    {
                        item.IsSelected = false;
                        if (item.Guid.Equals(value))
                        {                            
                            SelectedItem = item;
                            SelectedItem.IsSelected = true;
                        }
                    }
                    // Items still holds the same list with its flags changed in place, so the
                    // change is announced explicitly.
                    Changed(() => Items);
                    OnChanged();

                }
            }
        }

        public bool IsBusy { get; set; }

        public bool PurgeHistory
        {
            get => Get<bool>();
            set
            {
                Set(value);

                IsBusy = true;
                Changed(() => IsBusy);
                PushUpdates();

                using (var contextAdapter = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Directory.IDirectoryCarbonFeature>().GetContext())
                {
                }

                IsBusy = false;
                Changed(() => IsBusy);
                PushUpdates();
            }
        }

        public GuidString DeleteHistory
        {
            get => Get<GuidString>();
            set
            {
                Set(value);

                IsBusy = true;
                Changed(() => IsBusy);
                PushUpdates();

                using (var contextAdapter = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Directory.IDirectoryCarbonFeature>().GetContext())
                {
                }

                IsBusy = false;
                Changed(() => IsBusy);
                PushUpdates();
            }
        }

        /// <summary>
        /// Both GetItems branches end in ToList, so Items is a materialised list. Enumerating it
        /// again does not rerun the query, and IsSelected changes stick to its items.
        /// </summary>
        public IEnumerable<JobHistoryDTO> Items
        {
            get => Get<IEnumerable<JobHistoryDTO>>();
            set => Set(value);
        }

        private bool _DeleteHistory(Data.Directory.IDirectoryDbContext context, GuidString guid)
        {
            var ret = false;
            if (!guid.IsEmpty)
            {
            }
            return ret;
        }

        /// <summary>
        /// Resolves the manager, the directory feature and its context on every call and returns
        /// that context's JobHistoryRepository. GetItems calls it once per rebuild.
        /// </summary>
        public Data.Directory.Services.IJobHistoryRepository GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Directory.IDirectoryCarbonFeature>().GetContext().JobHistoryRepository;

        }

        /// <summary>
        /// Doubles every single quote so the text stays inside the quoted literal; for example,
        /// it's becomes it''s. A null value comes back as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Starts from WHERE 1=1 so every optional condition can begin with "and". All conditions
        /// combine with AND: FilterBy Fail plus a JobGuid gives "SuccessFlag = 0 and JobStatus != 2
        /// and JobGUID = '…'".
        /// </summary>
        private StringBuilder FilterSql()
        {            
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT * FROM [JobHistory] WHERE 1=1 ");
            if (!string.IsNullOrEmpty(FilterBy))
            {
                if (FilterBy.Equals("Success", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The InProgress branch uses JobStatus = 2, so Success and Fail both exclude
                    // those rows and match only finished runs.
                    sql.Append("and SuccessFlag = 1 and JobStatus != 2 ");
                }
                else if (FilterBy.Equals("Fail", StringComparison.InvariantCultureIgnoreCase))
                {
                    sql.Append("and SuccessFlag = 0 and JobStatus != 2 ");
                }
                else if (FilterBy.Equals("InProgress", StringComparison.InvariantCultureIgnoreCase))
                {
                    sql.Append("and JobStatus = 2 ");
                }
            }
            if (!string.IsNullOrEmpty(FilterText))
            {
                var filterText = EscapeSql(FilterText);
                // The opening parenthesis, closed after JobGroup, groups the OR list into one AND
                // term alongside the other conditions.
                sql.Append($"and (CronExpression like '%{filterText}%' ");
                sql.Append($"or Output like '%{filterText}%' ");
                sql.Append($"or StackTrace like '%{filterText}%' ");
                sql.Append($"or Exception like '%{filterText}%' ");
                sql.Append($"or UpdatedBy like '%{filterText}%' ");
                sql.Append($"or JobGroup like '%{filterText}%' )");
            }
            if (!JobHistoryGuid.IsEmpty)
            {
                sql.Append($"and Guid = '{EscapeSql(JobHistoryGuid.ToString())}' ");
            }            
            if (!JobGuid.IsEmpty)
            {
                sql.Append($"and JobGUID = '{EscapeSql(JobGuid.ToString())}' ");
            }

            return sql;
        }

        private IEnumerable<JobHistoryDTO> GetItems()
        {
            IEnumerable<JobHistoryDTO> items = new List<JobHistoryDTO>();

            IEnumerable<IJobHistory> taskList = new  List<IJobHistory>();
            // The raw SQL selects the rows and Join is applied to each run's Job. Rows are ordered
            // by UpdatedDate, newest first, before paging, so page 1 holds the latest runs.
            taskList = GetContext().FromSqlRaw(FilterSql().ToString()).Join(a => a.Job).OrderByDescending(a =>a.UpdatedDate)  ;


            if (IsPaged)
            {
                items = Paginate(taskList);
            }
            else
            {
                items = taskList.Select(x =>
                {
                    var m = new JobHistoryDTO();
                    m.ToModel(x);
                    return m;
                }).ToList();
            }
            // Counts the whole filtered result, not the page, so totalCount reflects every
            // matching run.
            Count = taskList.Count();
            bool refreshPagination = false;
            // Pagination is announced only when a value really changed. For example, a filter that
            // cuts 25 matching runs to 8 sets totalCount to 8 and raises the change.
            if (Pagination.totalCount != Count)
            {
                Pagination.totalCount = Count;
                refreshPagination = true;
            }

            if (Pagination.pageSize != PageSize)
            {
                Pagination.pageSize = PageSize;
                refreshPagination = true;
            }

            if (refreshPagination)
            {
                PushChanges = !PushChanges;
                Changed(() => Pagination);
                Changed(() => PushChanges);
            }

            // A rebuilt page marks the selected run again.
            foreach (var item in items)
                item.IsSelected = item.Guid.Equals(SelectedGuid);

            return items;
        }

        /// <summary>
        /// Treats currentPage as 1-based. With PageSize 10 and currentPage 3 it skips 20 rows and
        /// takes rows 21 to 30. A short last page returns only the remaining rows, and a page past
        /// the end returns an empty list. Being virtual, it can be overridden.
        /// </summary>
        public virtual IEnumerable<JobHistoryDTO> Paginate(IEnumerable<IJobHistory> items)
        {
            return items.Skip(PageSize * (Pagination.currentPage - 1)).Take(PageSize).Select(x =>
            {
                var m = new JobHistoryDTO();
                m.ToModel(x);
                return m;
            }).ToList();
        }
    }
}
