/*
 * Directory repository for task lists on the given context, adding nothing to the base.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class TaskListRepository : DirectoryRepository<ITaskList, Model.TaskList>, ITaskListRepository
{
    public TaskListRepository(DbContext context) : base(context)
    {
    }
}
