/*
 * Lists the user's task lists for paged display, each shown with its name and a badge holding its
 * task count. GetItems filters by a case-insensitive substring match on FilterText and orders by
 * Name, then UpdatedDate. It records the total in Count before paging, then either paginates or
 * maps every item through ToListItemModel. ToListItemModel marks the entry whose Guid equals Key
 * as selected and opens a directory context for each list to count its tasks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Features.Directory;
using ElviLor.Identity.User.Features;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base.List;

namespace ElviLor.Web.ViewModel.Engine.User.Tasks
{
    public class EngineTaskListVM : BaseListVM<GuidString, ITaskList>
    {
        public EngineTaskListVM()
        {
            IsPaged = true;
            // Marked loaded from construction; PostLoad only requests a refresh.
            IsLoaded = true;
        }

        public override Task PostLoad()
        {
            Refresh = true;
            return Task.CompletedTask;
        }

        public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
        {
            IEnumerable<ListItemModel<GuidString, string>> result = new List<ListItemModel<GuidString, string>>();
            IEnumerable<ITaskList> items = new List<ITaskList>();

            // Both sides are lowered, so a filter of "Home" matches a list named "home chores".
            if (!string.IsNullOrEmpty(FilterText))
            {
                items = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IUserTaskListFeature>()
                    .GetTaskLists()
                    .Where(c =>
                        c.Name.ToLower().Contains(FilterText.ToLower()));
            }
            else
            {
                items = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IUserTaskListFeature>()
                    .GetTaskLists();
            }

            // Count holds the full filtered total, so 25 matches keep Count at 25 whatever one
            // page returns.
            Count = items.Count();
            if (IsPaged)
            {
                result = Paginate(items.OrderBy(x => x.Name).ThenBy(x => x.UpdatedDate));
            }
            else
            {
                result = items.OrderBy(x => x.Name).ThenBy(x => x.UpdatedDate).Select(ToListItemModel);
            }

            return result;
        }

        public override ListItemModel<GuidString, string> ToListItemModel(ITaskList value)
        {
             
            var item = new ListItemModel<GuidString, string>(value.Guid, value.Name);

            // Selection is set on the model here, so a refresh keeps the current Key highlighted.
            if (Key == value.Guid)
            {
                item.IsSelected = true;
            }

            // Each list item opens and disposes its own context.
            using (var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                       .GetFeature<IDirectoryCarbonFeature>()
                       .GetContext())
            {
                //Getting badge of tasks
                var listItems = context.TaskListItemRepository.Where(c => c.TaskListGuid == value.Guid);
                // Empty lists get no listItems rather than showing "0".
                if (listItems?.Any() == true)
                {
                    // The number of matching task rows becomes the badge text, so 3 tasks show
                    // "3".
                    item.Badge = System.Convert.ToString(listItems?.Count());
                }
            }
            return item;
        }
    }
}
