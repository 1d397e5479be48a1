/*
 * Declares a read-only record of one job run: its schedule, start and end times, durations,
 * status, output, exception details, and progress, coordinate and vector readings.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Maths;
using ElviLor.Models;

namespace ElviLor.Data.Directory.Entities;

public interface IJobHistory : IEntity
{
    /// <summary>
    /// Every member is get-only, so code holding IJobHistory has no way to change a history record
    /// through it.
    /// </summary>
    GuidString? CorrelationGuid { get; }

    string CronExpression { get; }

    TimeSpan? Duration { get; }

    TimeSpan? DurationAVG { get; }

    DateTime? Elapsed { get; }

    GeoCoordinateModel EndCoordinate { get; }

    DateTime? EndDate { get; }

    Vector3 EndVector { get; }

    string Exception { get; }

    DateTime? ExpectedEndDate { get; }

    IEnumerable<GuidString> Files { get; }

    GuidString? HistoryGuid { get; }

    int HistoryId { get; }

    /// <summary>
    /// IsCoordinateFlag, IsProgressFlag and IsVectorFlag sit beside the coordinate, progress and
    /// vector members that share their names.
    /// </summary>
    bool IsCoordinateFlag { get; }

    bool IsProgressFlag { get; }

    bool IsVectorFlag { get; }

    /// <summary>
    /// Job exposes the owning IJob object, while JobGuid, JobKey and JobGroup give its identifying
    /// values directly.
    /// </summary>
    IJob Job { get; }

    string JobGroup { get; }

    GuidString JobGuid { get; }

    string JobKey { get; }

    StatusState JobStatus { get; }

    MetaDataModel MetaData { get; }

    GuidString? MetricGuid { get; }

    string Output { get; }

    long ProgressBatch { get; }

    GeoCoordinateModel ProgressCoordinate { get; }

    GuidString? ProgressCurrentGuid { get; }

    long ProgressCurrentID { get; }

    string ProgressCurrentKey { get; }

    /// <summary>
    /// ProgressPercent is a decimal held beside the long ProgressTotal and ProgressBatch counts and
    /// the current item's id, key and guid.
    /// </summary>
    decimal ProgressPercent { get; }

    long ProgressTotal { get; }

    Vector3 ProgressVector { get; }

    /// <summary>
    /// ScheduledStartDate, StartDate and UpdatedDate are non-nullable, whereas EndDate,
    /// ExpectedEndDate and Elapsed are nullable and may be unset.
    /// </summary>
    DateTime ScheduledStartDate { get; }

    int Sequence { get; }

    string StackTrace { get; }

    GeoCoordinateModel StartCoordinate { get; }

    DateTime StartDate { get; }

    Vector3 StartVector { get; }

    bool SuccessFlag { get; }

    string UpdatedBy { get; }

    DateTime UpdatedDate { get; }
}
