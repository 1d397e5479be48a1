using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Scheduler;

/// <summary>The scheduler's state: whether it runs, since when, and its counts.</summary>
public class SchedulerData
{
    public string SchedulerName { get; set; }

    public bool IsStarted { get; set; }

    public DateTime? RunningSince { get; set; }

    public int ScheduledJobs { get; set; }

    public int RunningJobs { get; set; }

    public int JobsExecuted { get; set; }
}

/// <summary>A scheduled job and when it fires next.</summary>
public class JobScheduleDetails
{
    public GuidString JobGuid { get; set; }

    public string JobName { get; set; }

    public string CronExpression { get; set; }

    public DateTime? NextFireTime { get; set; }

    public DateTime? PreviousFireTime { get; set; }

    public List<DateTime> NextFireTimes { get; set; } = new();
}
