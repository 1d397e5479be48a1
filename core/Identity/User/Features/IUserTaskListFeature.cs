using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Identity.User.Features;

/// <summary>The signed-in user's task lists.</summary>
public interface IUserTaskListFeature
{
    IEnumerable<ITaskList> GetTaskLists();

    ITaskList GetTaskListByGuid(GuidString guid);

    /// <summary>Deletes the list with its tasks.</summary>
    void DeleteTaskList(GuidString guid);
}
