/*
 * Task list item repository that can throw away an item's unsaved changes.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class TaskListItemRepository : Repository<ITaskListItem, Model.TaskListItem>, ITaskListItemRepository
{
    public TaskListItemRepository(DbContext context) : base(context)
    {
    }

    /// <summary>
    /// Overwrites the item's values with the stored row. The item must be a Model.TaskListItem, or
    /// the cast throws.
    /// </summary>
    public void Reload(ITaskListItem item) => Context.Entry((Model.TaskListItem)item).Reload();
}
