/*
 * A job component: its cron expression, group, order, tags, metadata and histogram, plus summary
 * fields for its latest run. JobHistory rows point back to it through JobGuid.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Models;
using ElviLor.Models.ChartModel;

namespace ElviLor.Data.Directory.Model;

public class Job : ComponentRecord, IJob
{
    public string CronExpression { get; set; }

    public Histogram Histogram { get; set; }

    /// <summary>A new job keeps the history of its newest 100 runs.</summary>
    public int HistoryKeepCount { get; set; } = 100;

    /// <summary>
    /// New jobs start with history tracking on.
    /// </summary>
    public bool IsTrackHistoryFlag { get; set; } = true;

    public string JobGroup { get; set; }

    public DateTime? LastRunDate { get; set; }

    public TimeSpan? LastRunDuration { get; set; }

    public TimeSpan? LastRunDurationAvg { get; set; }

    /// <summary>
    /// Nullable, so a job that has never run has no latest history row.
    /// </summary>
    public GuidString? LastRunHistoryGuid { get; set; }

    public string LastRunMessage { get; set; }

    public bool LastRunSuccessFlag { get; set; }

    public MetaDataModel MetaData { get; set; }

    public int? Sequence { get; set; }

    public IEnumerable<string> Tags { get; set; }
}
