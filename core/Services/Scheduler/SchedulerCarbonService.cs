/*
 * Keeps an in-memory schedule of directory jobs and runs them on thread-pool tasks. A one-second
 * timer drives Tick, which compares each job's enabled flag and cron expression with the last
 * state in _seen, rebuilds its entry in _scheduled when they differ, and starts every entry whose
 * next fire time has passed. The manual schedule and unschedule calls record the job's state in
 * the same maps, so the next tick does not undo them. Run reloads the job, activates its job
 * component, and writes the result to the job and, when tracked, to its history.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using Cronos;
using ElviLor.Abstractions.Types;
using ElviLor.Components.Job;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Scheduler;
using ElviLor.Features.Components;
using ElviLor.Features.Directory;
using ElviLor.Logging;
using ElviLor.Managers.Engine;
using ElviLor.Models;
using ElviLor.Scheduler;

namespace ElviLor.Services.Scheduler;

/// <summary>
/// The engine's job scheduler. While started, it checks every second: a job of the directory that
/// is new, or whose cron expression or enabled flag changed, is scheduled on its cron expression
/// (Cronos) while enabled and unscheduled while disabled, and a scheduled job whose time has come
/// runs; a renamed job keeps its schedule under its new name. A disabled job never runs. A run of
/// a job that tracks history writes a row of job history, and only the job's newest
/// HistoryKeepCount rows are kept.
/// </summary>
public class SchedulerCarbonService : ISchedulerCarbonService
{
    private readonly IDirectoryCarbonFeature _directory;
    private readonly IComponentsCarbonFeature _components;
    private readonly Engine.Bus.EventBus _bus;
    /// <summary>
    /// Maps a job GUID to its schedule entry; only enabled jobs with a parsable cron expression
    /// appear here.
    /// </summary>
    private readonly ConcurrentDictionary<GuidString, JobScheduleDetails> _scheduled = new();
    /// <summary>
    /// The last State string seen for each job; a job is looked at again only when this differs.
    /// </summary>
    private readonly ConcurrentDictionary<GuidString, string> _seen = new();
    /// <summary>
    /// Guards only the starting and stopping of the timer; the maps are concurrent on their own.
    /// </summary>
    private readonly object _lock = new();
    private Timer _timer;
    /// <summary>
    /// Counters changed through Interlocked, since runs finish on pool threads.
    /// </summary>
    private int _running, _executed;

    public SchedulerCarbonService(IDirectoryCarbonFeature directory, IComponentsCarbonFeature components, Engine.Bus.EventBus bus)
    {
        _directory = directory;
        _components = components;
        _bus = bus;
    }

    public string Name => "ElviLor Scheduler";

    public DateTime? Started { get; private set; }

    public bool IsStarted => _timer != null;

    public Task<bool> StartAsync(ICarbonManagerAdapter manager)
    {
        lock (_lock)
        {
            // A second start keeps the running timer but still publishes Started.
            if (_timer == null)
            {
                Started = DateTime.UtcNow;
                // With a due time of zero the first tick runs at once, then every second.
                _timer = new Timer(_ => Tick(), null, TimeSpan.Zero, TimeSpan.FromSeconds(1));
            }
        }
        Publish(GuidString.Empty, "Started");
        return Task.FromResult(true);
    }

    public Task<bool> StopAsync(ICarbonManagerAdapter manager)
    {
        lock (_lock)
        {
            _timer?.Dispose();
            _timer = null;
            // The schedule and seen maps survive a stop; after a restart, an entry whose time
            // passed while stopped runs once on the first tick.
            Started = null;
        }
        Publish(GuidString.Empty, "Stopped");
        return Task.FromResult(true);
    }

    public IDictionary<GuidString, JobScheduleDetails> ListScheduledJobs() => new Dictionary<GuidString, JobScheduleDetails>(_scheduled);

    /// <summary>Runs an enabled job once, now; a missing or disabled job is refused, as the schedule never runs it.</summary>
    public SchedulerResult ExecuteJobByGuid(GuidString jobGuid)
    {
        using (var context = _directory.GetContext())
        {
            var job = context.JobRepository.Find(jobGuid);
            if (job?.EnabledFlag != true)
                return new SchedulerResult { Result = ResultCode.Failure, ResultMessage = job == null ? "There is no such job." : "The job is disabled." };
        }
        // Not awaited: Success means the run was started, and Run checks the enabled flag again.
        Task.Run(() => Run(jobGuid, DateTime.UtcNow));
        return new SchedulerResult { Result = ResultCode.Success };
    }

    public SchedulerResult ScheduleJobByGuid(GuidString jobGuid)
    {
        if (!IsStarted)
            return new SchedulerResult { Result = ResultCode.ServiceNotRunning, ResultMessage = "The scheduler is not running." };
        using var context = _directory.GetContext();
        var job = context.JobRepository.Find(jobGuid);
        if (job == null)
            return new SchedulerResult { Result = ResultCode.Failure, ResultMessage = "There is no such job." };
        // Recorded before the checks, so the next tick leaves the job as this call left it,
        // whether scheduled or refused.
        _seen[jobGuid] = State(job);
        if (!job.EnabledFlag)
            return new SchedulerResult { Result = ResultCode.Failure, ResultMessage = "The job is disabled." };
        if (!TryParse(job.CronExpression, out var cron))
            return new SchedulerResult { Result = ResultCode.Failure, ResultMessage = $"'{job.CronExpression}' is not a valid cron expression." };
        _scheduled[jobGuid] = Details(job, cron, null);
        Publish(jobGuid, "Scheduled");
        return new SchedulerResult { Result = ResultCode.Success };
    }

    public bool UnScheduleJobByGuid(GuidString jobGuid)
    {
        // Recording the current state keeps the next tick from scheduling the job again until its
        // flag or cron expression changes.
        using (var context = _directory.GetContext())
            if (context.JobRepository.Find(jobGuid) is { } job)
                _seen[jobGuid] = State(job);
        var removed = _scheduled.TryRemove(jobGuid, out _);
        if (removed)
            Publish(jobGuid, "Unscheduled");
        return removed;
    }

    public SchedulerData GetSchedulerData() => new()
    {
        SchedulerName = Name,
        IsStarted = IsStarted,
        RunningSince = Started,
        ScheduledJobs = _scheduled.Count,
        RunningJobs = _running,
        JobsExecuted = _executed
    };

    /// <summary>A cron expression of five fields, or six with seconds first.</summary>
    public static bool TryParse(string expression, out CronExpression cron)
    {
        cron = null;
        if (string.IsNullOrWhiteSpace(expression))
            return false;
        var format = expression.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Length == 6 ? CronFormat.IncludeSeconds : CronFormat.Standard;
        return CronExpression.TryParse(expression.Trim(), format, out cron);
    }

    /// <summary>A job's enabled flag and cron expression: when either changes, the scheduler looks at the job again.</summary>
    private static string State(IJob job) => $"{job.EnabledFlag} {job.CronExpression}";

    private static JobScheduleDetails Details(IJob job, CronExpression cron, DateTime? previous)
    {
        // Up to five occurrences within the next year, counting from now inclusive; a job with
        // none gets a null NextFireTime, which never compares as due, so it never fires.
        var next = cron.GetOccurrences(DateTime.UtcNow, DateTime.UtcNow.AddYears(1)).Take(5).ToList();
        return new JobScheduleDetails
        {
            JobGuid = job.Guid,
            JobName = job.Name,
            CronExpression = job.CronExpression,
            PreviousFireTime = previous,
            NextFireTime = next.Count > 0 ? next[0] : null,
            NextFireTimes = next
        };
    }

    private void Tick()
    {
        try
        {
            using (var context = _directory.GetContext())
            {
                // All jobs are loaded once per tick and used for all three passes below.
                var jobs = context.JobRepository.GetAll().ToList();
                foreach (var job in jobs.Where(x => _seen.GetValueOrDefault(x.Guid) != State(x)))
                {
                    _seen[job.Guid] = State(job);
                    // The old entry goes first, so a job that is now disabled or has a bad
                    // expression ends up unscheduled.
                    _scheduled.TryRemove(job.Guid, out _);
                    if (!job.EnabledFlag)
                        continue;
                    if (TryParse(job.CronExpression, out var cron))
                        _scheduled[job.Guid] = Details(job, cron, null);
                    else
                        CarbonLogger.LogError($"Job '{job.Name}' is not scheduled: '{job.CronExpression}' is not a valid cron expression.");
                }
                // A rename does not change State, so names are copied over on every tick.
                foreach (var job in jobs)
                    if (_scheduled.TryGetValue(job.Guid, out var details))
                        details.JobName = job.Name;
                // Drops entries for jobs no longer in the directory.
                foreach (var gone in _scheduled.Keys.Where(x => jobs.All(j => j.Guid != x)))
                    _scheduled.TryRemove(gone, out _);
            }
            var now = DateTime.UtcNow;
            // Example: an every-minute job due at 12:01:00 and seen at 12:01:00.4 records 12:01:00
            // as previous, moves on to 12:02:00, and runs with 12:01:00 as its scheduled start.
            foreach (var (guid, details) in _scheduled.Where(x => x.Value.NextFireTime <= now))
            {
                if (TryParse(details.CronExpression, out var cron))
                {
                    details.PreviousFireTime = details.NextFireTime;
                    // Counting from now, exclusive, so any times missed between ticks collapse
                    // into this one run.
                    details.NextFireTimes = cron.GetOccurrences(now, now.AddYears(1), fromInclusive: false).Take(5).ToList();
                    details.NextFireTime = details.NextFireTimes.Count > 0 ? details.NextFireTimes[0] : null;
                }
                var scheduledStart = details.PreviousFireTime ?? now;
                Task.Run(() => Run(guid, scheduledStart));
            }
        }
        catch (Exception ex)
        {
            // Errors are logged and the timer keeps firing.
            CarbonLogger.LogException(ex);
        }
    }

    /// <summary>Runs the job's component and records the run in the job's history.</summary>
    private void Run(GuidString jobGuid, DateTime scheduledStart)
    {
        using var context = _directory.GetContext();
        // Reloaded so that a job disabled or deleted since it was queued does not run.
        if (context.JobRepository.Find(jobGuid) is not Data.Directory.Model.Job { EnabledFlag: true } job)
            return;
        // History is kept only with the flag set and a keep count above zero; without it the
        // history object still feeds the job's last-run fields.
        var track = job.IsTrackHistoryFlag && job.HistoryKeepCount > 0;
        // HistoryId is one more than the job's highest, or 1 for its first row.
        var history = new Data.Directory.Model.JobHistory
        {
            Guid = GuidString.NewGuid(),
            JobGuid = job.Guid,
            JobKey = job.Name,
            JobGroup = job.JobGroup,
            CronExpression = job.CronExpression,
            ScheduledStartDate = scheduledStart,
            StartDate = DateTime.UtcNow,
            JobStatus = StatusState.Running,
            UpdatedBy = Name,
            UpdatedDate = DateTime.UtcNow,
            HistoryId = context.JobHistoryRepository.Where(x => x.JobGuid == job.Guid).Max(x => (int?)x.HistoryId).GetValueOrDefault() + 1
        };
        // Saved before the component runs, so a Running row exists while it works.
        if (track)
        {
            context.JobHistoryRepository.Add(history);
            context.JobHistoryRepository.Save();
        }
        Interlocked.Increment(ref _running);
        Publish(jobGuid, "Running");
        var watch = Stopwatch.StartNew();
        try
        {
            // A component that is missing or is not an IJobComponent fails the run through the
            // catch below.
            var component = _components.ActivateDirectoryComponent(job) as IJobComponent
                ?? throw new InvalidOperationException($"Job '{job.Name}' has no job component.");
            history.Output = component.Execute(job);
            history.SuccessFlag = true;
            history.JobStatus = StatusState.Succeeded;
        }
        catch (Exception ex)
        {
            history.SuccessFlag = false;
            history.JobStatus = StatusState.Failed;
            history.Exception = ex.Message;
            history.StackTrace = ex.StackTrace;
            CarbonLogger.CreateFromException(ex).Log();
        }
        finally
        {
            // In finally, so the running count always drops back.
            Interlocked.Decrement(ref _running);
            Interlocked.Increment(ref _executed);
        }
        history.EndDate = DateTime.UtcNow;
        history.Duration = watch.Elapsed;
        history.UpdatedDate = DateTime.UtcNow;
        job.LastRunDate = history.StartDate;
        job.LastRunDuration = history.Duration;
        job.LastRunSuccessFlag = history.SuccessFlag;
        job.LastRunMessage = history.SuccessFlag ? history.Output : history.Exception;
        // Untracked runs leave no history row to refer to.
        job.LastRunHistoryGuid = track ? history.Guid : null;
        // Keeps the newest HistoryKeepCount rows by StartDate: with a keep count of 3 and four
        // rows, the oldest is removed.
        if (track)
            foreach (var old in context.JobHistoryRepository.GetAll().Where(x => x.JobGuid == job.Guid).OrderByDescending(x => x.StartDate).Skip(job.HistoryKeepCount).ToList())
                context.JobHistoryRepository.Remove(old);
        context.JobRepository.Save();
        Publish(jobGuid, "Finished");
    }

    /// <summary>
    /// An empty job GUID marks service-level events such as Started and Stopped.
    /// </summary>
    private void Publish(GuidString jobGuid, string action) => _bus.Publish(new SchedulerEvent { JobGuid = jobGuid, Action = action });
}
