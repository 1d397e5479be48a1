/*
 * Declares a directory component for a job run on a cron expression, with a group, a sequence and
 * history settings, plus get-only last-run details, a histogram, metadata and tags.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Models;
using ElviLor.Models.ChartModel;

namespace ElviLor.Data.Directory.Entities;

public interface IJob : IDirectoryComponent
{
    string CronExpression { get; set; }

    Histogram Histogram { get; }

    /// <summary>
    /// HistoryKeepCount and IsTrackHistoryFlag are settable, while every last-run value below is
    /// read-only through this interface.
    /// </summary>
    int HistoryKeepCount { get; set; }

    bool IsTrackHistoryFlag { get; set; }

    string JobGroup { get; set; }

    DateTime? LastRunDate { get; }

    TimeSpan? LastRunDuration { get; }

    TimeSpan? LastRunDurationAvg { get; }

    GuidString? LastRunHistoryGuid { get; }

    string LastRunMessage { get; }

    bool LastRunSuccessFlag { get; }

    MetaDataModel MetaData { get; }

    int? Sequence { get; set; }

    IEnumerable<string> Tags { get; }
}
