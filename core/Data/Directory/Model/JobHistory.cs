/*
 * One run of a job: its cron expression, scheduled, start, end and expected end times, and
 * duration with average. It also records success and status, output, exception and stack trace,
 * and progress as batch, total, percent, current item, coordinates or vectors. Each row is linked
 * to its Job through JobGuid, and Job itself is filled in when JobHistoryRepository reads rows.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Maths;
using ElviLor.Models;
using System.ComponentModel.DataAnnotations.Schema;

namespace ElviLor.Data.Directory.Model;

public class JobHistory : Record, IJobHistory
{
    public GuidString? CorrelationGuid { get; set; }

    public string CronExpression { get; set; }

    public TimeSpan? Duration { get; set; }

    public TimeSpan? DurationAVG { get; set; }

    public DateTime? Elapsed { get; set; }

    public GeoCoordinateModel EndCoordinate { get; set; }

    public DateTime? EndDate { get; set; }

    public Vector3 EndVector { get; set; }

    public string Exception { get; set; }

    public DateTime? ExpectedEndDate { get; set; }

    public IEnumerable<GuidString> Files { get; set; }

    public GuidString? HistoryGuid { get; set; }

    public int HistoryId { get; set; }

    public bool IsCoordinateFlag { get; set; }

    public bool IsProgressFlag { get; set; }

    public bool IsVectorFlag { get; set; }

    /// <summary>
    /// EF Core does not store this. JobHistoryRepository sets it from the Job whose Guid equals
    /// JobGuid, or to null when no such job exists.
    /// </summary>
    [NotMapped]
    public IJob Job { get; set; }

    public string JobGroup { get; set; }

    /// <summary>
    /// Both the Job lookup and GetItemsForJob's selection match on this value exactly.
    /// </summary>
    public GuidString JobGuid { get; set; }

    public string JobKey { get; set; }

    public StatusState JobStatus { get; set; }

    public MetaDataModel MetaData { get; set; }

    public GuidString? MetricGuid { get; set; }

    /// <summary>
    /// Output, Exception and JobGroup are the fields GetItemsForJob searches. A null field counts
    /// as an empty string.
    /// </summary>
    public string Output { get; set; }

    public long ProgressBatch { get; set; }

    public GeoCoordinateModel ProgressCoordinate { get; set; }

    public GuidString? ProgressCurrentGuid { get; set; }

    public long ProgressCurrentID { get; set; }

    public string ProgressCurrentKey { get; set; }

    public decimal ProgressPercent { get; set; }

    public long ProgressTotal { get; set; }

    public Vector3 ProgressVector { get; set; }

    public DateTime ScheduledStartDate { get; set; }

    public int Sequence { get; set; }

    public string StackTrace { get; set; }

    public GeoCoordinateModel StartCoordinate { get; set; }

    public DateTime StartDate { get; set; }

    public Vector3 StartVector { get; set; }

    public bool SuccessFlag { get; set; }

    public string UpdatedBy { get; set; }

    /// <summary>
    /// UpdatedDate and StartDate are non-nullable, so an unset value is DateTime.MinValue.
    /// </summary>
    public DateTime UpdatedDate { get; set; }
}
