/*
 * Lists one job's run history page by page, from the repository's GetItemsForJob query filtered by
 * FilterText, newest UpdatedDate first. Setting FilterText, calling Refresh or turning a page all
 * rebuild Items through GetItems, announce Items and a toggled PushChanges, then call PushUpdates.
 * GetItems also copies the full result count and PageSize into the shared Pagination model.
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
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.ViewModel.Engine.Services.Scheduler
{
    public class EngineJobHistoryVM : NotifiableVM<EngineJobHistoryVM>
    {
        private static readonly ILog s_logger = LogManager.GetLogger(typeof(EngineJobHistoryVM));

        #region Base Properties

        public int PageSize { get; set; } = 10;
        /// <summary>
        /// Leaves Job, Pagination and Items unset. GetItems returns an empty list while Job is
        /// null, so it never reaches the null Pagination.
        /// </summary>
        public EngineJobHistoryVM()
        {
        }

        public EngineJobHistoryVM(IJob job)
        {
            Job = job;

            // Pagination must exist before the first GetItems call, because GetItems and Paginate
            // read its values.
            Pagination = new PaginationModel
            {
                maxPages = 10,
                pageSize = PageSize,
            };

            Pagination.OnPage += () =>
            {
                Items = GetItems();
                PushChanges = !PushChanges;
                Changed(() => Items);
                Changed(() => PushChanges);
                PushUpdates();
            };

            IsPaged = true;
            FileGuids = new List<GuidString>();
            Items = GetItems();
            Changed(() => Items);
            PushChanges = !PushChanges;
            Changed(() => PushChanges);
            PushUpdates();
        }

        public bool PushChanges { get; set; }

        public IJob Job { get; set; }

        public bool IsPaged { get; set; }

        public int Count { get; set; }

        public List<GuidString> FileGuids
        {
            get => Get<List<GuidString>>();
            set => Set(value);
        }


        public PaginationModel Pagination
        {
            get => Get<PaginationModel>();
            set => Set(value);
        }

        public GuidString SelectedGuid
        {
            get => Get<GuidString>();
            set
            {
                Set(value);

                // Flags are changed in place on the current items, and unlike the list VM no
                // change for Items is raised here.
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
                }
            }
        }
        #endregion

        #region Helper Methods
        public Data.Directory.Services.IJobHistoryRepository GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Directory.IDirectoryCarbonFeature>().GetContext().JobHistoryRepository;
        }

        private IEnumerable<JobHistoryDTO> GetItems()
        {
            IEnumerable<JobHistoryDTO> items = new List<JobHistoryDTO>();

            // Without a job there is nothing to query. This also keeps GetItems away from
            // Pagination, which is null when the parameterless constructor was used.
            if (Job == null)
            {
                return items;
            }

            // The repository applies the job and FilterText. Ordering happens here, before
            // Paginate cuts the page.
            IEnumerable<IJobHistory> taskList = GetContext().GetItemsForJob(Job.Guid, FilterText);
            if (IsPaged)
            {
                items = Paginate(taskList.OrderByDescending(x => x.UpdatedDate));
            }
            else
            {
                items = taskList.OrderByDescending(x => x.UpdatedDate).Select(x => new JobHistoryDTO(x)).ToList();
            }

            // Counts every matching run, not just the page, so Pagination's totalCount covers the
            // whole result.
            Count = taskList.Count();
            bool refreshPagination = false;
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

            if(refreshPagination)
            {
                PushChanges = !PushChanges;
                Changed(() => Pagination);
                Changed(() => PushChanges);
            }

            return items;

        }

        /// <summary>
        /// Treats currentPage as 1-based. With PageSize 10 and currentPage 2 it returns rows 11 to
        /// 20, and a page past the end returns an empty list.
        /// </summary>
        public virtual IEnumerable<JobHistoryDTO> Paginate(IEnumerable<IJobHistory> items)
        {
            return items.Skip(PageSize * (Pagination.currentPage - 1)).Take(PageSize).Select(x => new JobHistoryDTO(x)).ToList();
        }

        /// <summary>
        /// Reruns the query with the current filter and page, then announces the result the same
        /// way the setters do.
        /// </summary>
        public void Refresh()
        {
            Items = GetItems();
            Changed(() => Items);
            PushChanges = !PushChanges;
            Changed(() => PushChanges);
            PushUpdates();
        }

        #endregion



        #region Properties

        public JobHistoryDTO SelectedItem
        {
            get => Get<JobHistoryDTO>();
            set => Set(value);
        }

        public IEnumerable<JobHistoryDTO> Items
        {
            get => Get<IEnumerable<JobHistoryDTO>>();
            set => Set(value);
        }


        /// <summary>
        /// Passed unchanged to GetItemsForJob, which decides how the text is matched.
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


        #endregion
    }
}
