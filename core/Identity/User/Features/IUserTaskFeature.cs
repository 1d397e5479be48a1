using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Identity.User.Features;

/// <summary>The tasks in the signed-in user's task lists.</summary>
public interface IUserTaskFeature
{
    ITaskListItem GetTaskByGuid(GuidString guid);

    IEnumerable<ITaskListItem> GetByTaskListGuid(GuidString taskListGuid);

    void DeleteTask(GuidString guid);
}
