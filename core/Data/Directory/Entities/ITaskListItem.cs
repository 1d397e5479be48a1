/*
 * Declares one task in a task list with a name, a description, due and completed dates, a
 * completed flag, an assignee and an optional reporter.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Directory.Entities;

public interface ITaskListItem : IEntity
{
    GuidString AssignedToUserAccountGuid { get; set; }

    DateTime? CompletedDate { get; set; }

    bool CompletedFlag { get; set; }

    string Description { get; set; }

    DateTime? DueDate { get; set; }

    string Name { get; set; }

    GuidString? ReportedByUserAccountGuid { get; set; }

    GuidString TaskListGuid { get; set; }
}
