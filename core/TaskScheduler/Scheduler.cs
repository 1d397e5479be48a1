/*
 * Runs each added task on its own periodic timer, with one semaphore capping how many tasks
 * execute at once across all timers. A tick that finds every slot taken is skipped, not queued.
 * Start makes a timer only for the tasks added so far, so tasks must be added before it.
 */
using ElviLor.TaskScheduler.Base;

namespace ElviLor.TaskScheduler;

/// <summary>Runs tasks on their schedules on timers, at most the given number at once.</summary>
public class Scheduler : IDisposable
{
    private readonly SemaphoreSlim _slots;
    private readonly List<(ISchedulerTask Task, Schedule Schedule)> _tasks = new();
    private readonly List<Timer> _timers = new();

    /// <summary>
    /// Zero or negative threads still gives one slot.
    /// </summary>
    public Scheduler(int threads) => _slots = new SemaphoreSlim(Math.Max(1, threads));

    public Scheduler AddTask(ISchedulerTask task, Schedule schedule)
    {
        _tasks.Add((task, schedule));
        return this;
    }

    public void Start()
    {
        foreach (var (task, schedule) in _tasks)
            _timers.Add(new Timer(_ => Run(task), null, schedule.Interval, schedule.Interval));
    }

    public void Stop()
    {
        foreach (var timer in _timers)
            timer.Dispose();
        _timers.Clear();
    }

    private void Run(ISchedulerTask task)
    {
        if (!_slots.Wait(0))
            return;
        try
        {
            task.Execute(new DataContext());
        }
        catch (Exception ex)
        {
            Logging.CarbonLogger.LogException(ex);
        }
        finally
        {
            // In finally, so a task that throws still frees its slot.
            _slots.Release();
        }
    }

    public void Dispose() => Stop();
}

/// <summary>How often a task runs.</summary>
public class Schedule
{
    public TimeSpan Interval { get; private init; }

    public static Schedule Every(int seconds) => new() { Interval = TimeSpan.FromSeconds(seconds) };
}
