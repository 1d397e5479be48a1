using ElviLor.Abstractions.Types;
using ElviLor.Data.Scheduler;
using ElviLor.Engine.Service;
using ElviLor.Scheduler;

namespace ElviLor.Services.Scheduler;

/// <summary>The engine's job scheduler: runs the directory's jobs on their cron schedules.</summary>
public interface ISchedulerCarbonService : ICarbonService
{
    string Name { get; }

    IDictionary<GuidString, JobScheduleDetails> ListScheduledJobs();

    SchedulerResult ExecuteJobByGuid(GuidString jobGuid);

    SchedulerResult ScheduleJobByGuid(GuidString jobGuid);

    bool UnScheduleJobByGuid(GuidString jobGuid);

    SchedulerData GetSchedulerData();
}
