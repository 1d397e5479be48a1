using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Services;

public interface ITaskListItemRepository : IRepository<ITaskListItem>
{
    /// <summary>Reads the task's stored values again.</summary>
    void Reload(ITaskListItem item);
}
