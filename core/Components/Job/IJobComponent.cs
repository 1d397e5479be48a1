using ElviLor.Data.Directory.Entities;
using ElviLor.Logging;

namespace ElviLor.Components.Job;

/// <summary>The component of a scheduled job: its settings are the parameters of its registration.</summary>
public interface IJobComponent : ICarbonComponent
{
    /// <summary>Does the job's work and returns its output; a failure throws.</summary>
    string Execute(IJob job);
}

/// <summary>The scheduled job component that the seed data registers: it writes a line to the system log.</summary>
public class JobComponent : IJobComponent
{
    public string Execute(IJob job)
    {
        var message = $"Job '{job.Name}' ran at {DateTime.UtcNow:u}.";
        CarbonLogger.LogInfo(message);
        return message;
    }
}
