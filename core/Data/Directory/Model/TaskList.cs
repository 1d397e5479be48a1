/*
 * A task list component, optionally owned by a user account Guid.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class TaskList : ComponentRecord, ITaskList
{
    public GuidString? UserAccountGuid { get; set; }
}
