/*
 * Limits task lists to the signed-in user and tasks to the items of those lists, so a task can be
 * reached only through a list its owner holds.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Model;
using ElviLor.Features.Directory;

namespace ElviLor.Identity.User.Features;

/// <summary>Task lists of the signed-in user and the tasks in them.</summary>
public class UserTaskFeature : UserFeature, IUserTaskListFeature, IUserTaskFeature
{
    public UserTaskFeature(IDirectoryCarbonFeature directory) : base(directory)
    {
    }

    public IEnumerable<ITaskList> GetTaskLists()
    {
        var me = Me;
        return Read<TaskList>(x => x.UserAccountGuid == me);
    }

    public ITaskList GetTaskListByGuid(GuidString guid) => GetTaskLists().FirstOrDefault(x => x.Guid == guid);

    public void DeleteTaskList(GuidString guid)
    {
        // Removes the list's items together with the list itself.
        if (GetTaskListByGuid(guid) is { } taskList)
            Write(db => db.RemoveRange(Read<TaskListItem>(x => x.TaskListGuid == guid).Append<object>(taskList)));
    }

    private List<TaskListItem> Mine()
    {
        // Items are matched on the GUIDs of the user's lists; a user with no lists has no tasks.
        var lists = GetTaskLists().Select(x => x.Guid).ToList();
        return Read<TaskListItem>(x => lists.Contains(x.TaskListGuid));
    }

    public ITaskListItem GetTaskByGuid(GuidString guid) => Mine().FirstOrDefault(x => x.Guid == guid);

    /// <summary>
    /// A foreign list GUID gives an empty result, not an error.
    /// </summary>
    public IEnumerable<ITaskListItem> GetByTaskListGuid(GuidString taskListGuid) => Mine().Where(x => x.TaskListGuid == taskListGuid).ToList();

    public void DeleteTask(GuidString guid)
    {
        if (GetTaskByGuid(guid) is { } task)
            Write(db => db.Remove(task));
    }
}
