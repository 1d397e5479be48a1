/*
 * Edit view model for one scheduled-job run record. Assigning Guid, whether directly, through
 * JobHistoryGuid or the constructor, or indirectly through JobGuid, opens a directory context,
 * queries that run with its job joined, and copies the run's fields into the view model's property
 * store through UpdateVM. The boolean RefreshHistory, DeleteHistory and CancelHistory properties
 * act as commands: setting them reloads the current run, deletes it together with its attached
 * files, or drops the loaded state. The last two then call OnRefresh so an owner can rebuild its
 * list. Files holds models only for file keys that resolve in the file repository, while FileGuids
 * keeps every key.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Extensions;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Maths;
using ElviLor.Models;
using ElviLor.Web.Html;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base;
using Newtonsoft.Json;

#endregion

namespace ElviLor.Web.ViewModel.Engine.Services.Scheduler;

public class EngineJobHistoryEditVM : EditableEntityVM<EngineJobHistoryEditVM, IJobHistory>
{
    private IEntity _entity;
    private EngineJobHistoryEditVM _listVN;
    /// <summary>
    /// Callback run after DeleteHistory or CancelHistory is set; when it is null, nothing is
    /// notified.
    /// </summary>
    public Action OnRefresh;

    /// <summary>
    /// Starts out loaded and not in add mode, with both file lists created empty so UpdateVM can
    /// clear them in place.
    /// </summary>
    public EngineJobHistoryEditVM()
    {
        IsLoaded = true;
        IsAdd = false;
        FileGuids = new List<GuidString>();
        Files = new List<JobHistoryFileModel>();
    }

    /// <summary>
    /// Only the key is taken from the given record; assigning Guid re-reads the run from the
    /// repository, so the object's other fields are not copied.
    /// </summary>
    public EngineJobHistoryEditVM(IJobHistory history) : this()
    {
        Guid = history.Guid;
    }

    /// <summary>
    /// Kept out of XML and JSON serialization, and set only from within the assembly.
    /// </summary>
    [XmlIgnore]
    [JsonIgnore]
    public EngineJobHistoryListVM ListVM { get; internal set; }

    public bool HasFiles
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Every file key of the loaded run, including keys whose file no longer exists.
    /// </summary>
    public List<GuidString> FileGuids
    {
        get => Get<List<GuidString>>();
        set => Set(value);
    }

    /// <summary>
    /// Models only for keys that resolve to a stored file.
    /// </summary>
    public List<JobHistoryFileModel> Files
    {
        get => Get<List<JobHistoryFileModel>>();
        set => Set(value);
    }

    /// <summary>
    /// Acts as a command: the assigned value is stored, then the run with the current Guid is read
    /// again with its job joined and copied in; with an empty Guid, or when no row matches, the
    /// shown values stay as they are.
    /// </summary>
    public bool RefreshHistory
    {
        get => Get<bool>();
        set
        {
            Set(value);

            if (Guid.IsEmpty) return;

            using (var context = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
            {
                var guid = Guid.ToString();
                var history = context.JobHistoryRepository.Where(x => x.Guid == Guid).Join(x => x.Job).FirstOrDefault();
                if (history is not null) UpdateVM(history);
            }
        }
    }

    public bool DeleteHistory
    {
        get => Get<bool>();
        set
        {
            Set(value);

            if (!Guid.IsEmpty)
            {
                using (var context = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
                {
                    var guid = Guid.ToString();

                    var history = context.JobHistoryRepository.FirstOrDefault(x => x.Guid == Guid);
                    if (history is not null)
                    {
                        // Each attached file is removed and saved one at a time before the run
                        // itself is removed.
                        if (history.Files is not null && history.Files.Any())
                            foreach (var fileGuid in history.Files)
                            {
                                context.FileRepository.Remove(fileGuid);
                                context.FileRepository.Save();
                            }

                        context.JobHistoryRepository.Remove(history);
                        context.JobHistoryRepository.Save();
                    }
                }
            }

            // Runs whether or not anything was deleted, including when Guid is empty, so the owner
            // gets the refresh callback in every case.
            EntityLoaded = false;
            OnRefresh?.Invoke();
        }
    }

    /// <summary>
    /// The assigned value is not stored; setting this only marks the entity unloaded and notifies
    /// the owner.
    /// </summary>
    public bool CancelHistory
    {
        get => Get<bool>();
        set
        {
            EntityLoaded = false;
            OnRefresh?.Invoke();
        }
    }

    public string JobKey
    {
        get => Get<string>();
        set => Set(value);
    }

    public string Output
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool SuccessFlag
    {
        get => Get<bool>();
        set => Set(value);
    }

    public DateTime ScheduledStartDate
    {
        get => Get<DateTime>();
        set => Set(value);
    }

    /// <summary>
    /// Hides the base Guid; the constructor, JobGuid and JobHistoryGuid all load a run by going
    /// through this setter.
    /// </summary>
    public new GuidString Guid
    {
        get => Get<GuidString>();
        set
        {
            Set(value);

            // An empty key is stored but loads nothing, which lets JobGuid clear the key without a
            // database read.
            if (value.IsEmpty) return;

            using (var context = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
            {
                var guid = value.ToString();

                // The job is joined so that UpdateVM can fill JobName from it.
                var history = context.JobHistoryRepository.Where(x => x.Guid == Guid).Join(x => x.Job).FirstOrDefault();
                if (history is not null) UpdateVM(history);
            }
        }
    }

    public StatusState JobStatus
    {
        get => Get<StatusState>();
        set => Set(value);
    }

    public int HistoryId
    {
        get => Get<int>();
        set => Set(value);
    }

    public DateTime StartDate
    {
        get => Get<DateTime>();
        set => Set(value);
    }

    public DateTime? ExpectedEndDate
    {
        get => Get<DateTime?>();
        set => Set(value);
    }

    public DateTime? EndDate
    {
        get => Get<DateTime?>();
        set => Set(value);
    }

    public DateTime? Elapsed
    {
        get => Get<DateTime?>();
        set => Set(value);
    }

    public TimeSpan? Duration
    {
        get => Get<TimeSpan?>();
        set => Set(value);
    }

    public TimeSpan? DurationAVG
    {
        get => Get<TimeSpan?>();
        set => Set(value);
    }

    public decimal ProgressPercent
    {
        get => Get<decimal>();
        set => Set(value);
    }

    public long ProgressBatch
    {
        get => Get<long>();
        set => Set(value);
    }

    public long ProgressCurrentID
    {
        get => Get<long>();
        set => Set(value);
    }

    public long ProgressTotal
    {
        get => Get<long>();
        set => Set(value);
    }

    public string Exception
    {
        get => Get<string>();
        set => Set(value);
    }

    public string StackTrace
    {
        get => Get<string>();
        set => Set(value);
    }

    public GuidString? CorrelationGuid
    {
        get => Get<GuidString?>();
        set => Set(value);
    }

    public GuidString? HistoryGuid
    {
        get => Get<GuidString?>();
        set => Set(value);
    }

    public GuidString? MetricGuid
    {
        get => Get<GuidString?>();
        set => Set(value);
    }

    public MetaDataModel MetaData
    {
        get => Get<MetaDataModel>();
        set => Set(value);
    }

    public int Sequence
    {
        get => Get<int>();
        set => Set(value);
    }

    public string JobGroup
    {
        get => Get<string>();
        set => Set(value);
    }

    public string JobName
    {
        get => Get<string>();
        set => Set(value);
    }

    public string CronExpression
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Setting this stores the job key and, when that job has a last run recorded, assigns Guid,
    /// which loads that run. A job with no recorded last run clears the shown run.
    /// </summary>
    public GuidString JobGuid
    {
        get => Get<GuidString>();
        set
        {
            Set(value);

            using (var context = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
            {
                var job = context.JobRepository.Find(value);
                // Assigning Guid here triggers its setter, which loads the run.
                if (job is not null && job.LastRunHistoryGuid.HasValue) Guid = job.LastRunHistoryGuid.Value;
                else
                {
                    Guid = GuidString.Empty;
                    // A blank record from Create() resets the shown fields; JobName is then taken
                    // from the job, or null when no job has this key.
                    UpdateVM(context.JobHistoryRepository.Create());
                    JobName = job?.Name;
                    // Must come after UpdateVM, which sets EntityLoaded to true.
                    EntityLoaded = false;
                }
            }
        }
    }

    public GuidString? ProgressCurrentGuid
    {
        get => Get<GuidString?>();
        set => Set(value);
    }

    public bool IsProgressFlag
    {
        get => Get<bool>();
        set => Set(value);
    }

    public string ProgressCurrentKey
    {
        get => Get<string>();
        set => Set(value);
    }


    public bool IsVectorFlag
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsCoordinateFlag
    {
        get => Get<bool>();
        set => Set(value);
    }

    public Vector3 StartVector
    {
        get => Get<Vector3>();
        set => Set(value);
    }

    public Vector3 EndVector
    {
        get => Get<Vector3>();
        set => Set(value);
    }

    public Vector3 ProgressVector
    {
        get => Get<Vector3>();
        set => Set(value);
    }

    public GeoCoordinateModel StartCoordinate
    {
        get => Get<GeoCoordinateModel>();
        set => Set(value);
    }

    public GeoCoordinateModel EndCoordinate
    {
        get => Get<GeoCoordinateModel>();
        set => Set(value);
    }

    public GeoCoordinateModel ProgressCoordinate
    {
        get => Get<GeoCoordinateModel>();
        set => Set(value);
    }

    /// <summary>
    /// Alias for Guid: setting it stores the value and loads that run through the Guid setter.
    /// </summary>
    public GuidString JobHistoryGuid
    {
        get => Get<GuidString>();
        set
        {
            Set(value);
            Guid = value;
        }
    }

    /// <summary>
    /// An empty key yields null without opening a context; otherwise the repository's Find result
    /// for that key is returned.
    /// </summary>
    public override IJobHistory GetEntity(GuidString guid)
    {
        return guid == GuidString.Empty
            ? null
            : ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().JobHistoryRepository
                .Find(guid);
    }

    /// <summary>
    /// Copies an already fetched run into the properties and rebuilds the file lists; JobName
    /// changes only when the run's job is loaded, and otherwise keeps its previous value.
    /// </summary>
    private void UpdateVM(IJobHistory history)
    {
        // Any message left from an earlier action is cleared before the new values are shown.
        NotificationMessage = null;

        if (history is not null)
        {
            JobStatus = history.JobStatus;
            HistoryId = history.HistoryId;
            JobKey = history.JobKey;
            Output = history.Output;
            SuccessFlag = history.SuccessFlag;
            ScheduledStartDate = history.ScheduledStartDate;
            StartDate = history.StartDate;
            ExpectedEndDate = history.ExpectedEndDate;
            EndDate = history.EndDate;
            Elapsed = history.Elapsed;
            Duration = history.Duration;
            DurationAVG = history.DurationAVG;
            IsProgressFlag = history.IsProgressFlag;
            ProgressPercent = history.ProgressPercent;
            ProgressBatch = history.ProgressBatch;
            ProgressCurrentGuid = history.ProgressCurrentGuid;
            ProgressCurrentID = history.ProgressCurrentID;
            ProgressCurrentKey = history.ProgressCurrentKey;
            ProgressTotal = history.ProgressTotal;
            Exception = history.Exception;
            StackTrace = history.StackTrace;
            CorrelationGuid = history.CorrelationGuid;
            HistoryGuid = history.HistoryGuid;
            MetricGuid = history.MetricGuid;
            MetaData = history.MetaData;
            Sequence = history.Sequence;
            JobGroup = history.JobGroup;
            CronExpression = history.CronExpression;
            IsVectorFlag = history.IsVectorFlag;
            StartVector = history.StartVector;
            EndVector = history.EndVector;
            ProgressVector = history.ProgressVector;
            IsCoordinateFlag = history.IsCoordinateFlag;
            StartCoordinate = history.StartCoordinate;
            EndCoordinate = history.EndCoordinate;
            ProgressCoordinate = history.ProgressCoordinate;
            if (history.Job is not null) JobName = history.Job.Name;
        }

        // The lists are cleared in place rather than replaced, so Changed is raised by hand below,
        // also when history.Files is null and they end up empty.
        Files.Clear();
        FileGuids.Clear();
        if (history.Files is not null)
        {
            using (var context = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
            {
                // A key whose file is gone adds no model; the key itself is kept.
                foreach (var fileGuid in history.Files)
                {
                    if (context.FileRepository.Find(fileGuid) is { } file)
                        Files.Add(new JobHistoryFileModel(file));
                    FileGuids.Add(fileGuid);
                }
            }
        }
        Changed(() => Files);
        Changed(() => FileGuids);

        // Counts resolved files, not keys: with three keys of which one file is missing, Files has
        // 2, FileGuids has 3 and HasFiles is true; if all three files are missing, HasFiles is
        // false.
        HasFiles = Files.Count > 0;
        Changed(() => HasFiles);
        // Marks the record as existing and loaded; JobGuid clears EntityLoaded again afterwards
        // for blank records.
        IsAdd = false;
        EntityLoaded = true;

        PushUpdates();
    }
}
