/*
 * One task in a task list: name and description, assigned and optional reporting account Guids,
 * due and completion dates, and a completed flag.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class TaskListItem : Record, ITaskListItem
{
    public GuidString AssignedToUserAccountGuid { get; set; }

    public DateTime? CompletedDate { get; set; }

    public bool CompletedFlag { get; set; }

    public string Description { get; set; }

    public DateTime? DueDate { get; set; }

    public string Name { get; set; }

    public GuidString? ReportedByUserAccountGuid { get; set; }

    public GuidString TaskListGuid { get; set; }
}
