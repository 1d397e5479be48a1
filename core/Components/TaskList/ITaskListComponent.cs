namespace ElviLor.Components.TaskList;

/// <summary>The component of a task list: its settings are the parameters of its registration.</summary>
public interface ITaskListComponent : ICarbonComponent
{
}

/// <summary>The task list component that the seed data registers.</summary>
public class TaskListComponent : ITaskListComponent
{
}
