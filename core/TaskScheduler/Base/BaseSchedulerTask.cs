using ElviLor.Abstractions.Types;

namespace ElviLor.TaskScheduler.Base;

/// <summary>A task the task scheduler runs.</summary>
public interface ISchedulerTask
{
    GuidString Guid { get; }

    void Execute(DataContext context);
}

/// <summary>The base of a scheduled task class.</summary>
public abstract class BaseSchedulerTask<T> : ISchedulerTask where T : BaseSchedulerTask<T>
{
    public abstract GuidString Guid { get; }

    public abstract void Execute(DataContext context);
}

/// <summary>What a task run is given: when it started.</summary>
public class DataContext
{
    public DateTime Started { get; } = DateTime.UtcNow;
}
