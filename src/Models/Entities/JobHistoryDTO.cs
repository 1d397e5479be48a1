/*
 * Models one run of a job for the grids and for serialization. JobHistoryDTO mirrors the history
 * entity's status, timing, progress, error, vector and coordinate fields, and JobHistoryFileModel
 * describes each file attached to the run. A DTO is built through either the copying constructor
 * or ToModel. Only ToModel resolves files, and it reads their Guids from FileGuids, which the
 * caller sets beforehand because neither path takes it from the entity.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Models;
using ElviLor.Abstractions.Types;
using ElviLor.Abstractions.Utils;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Maths;
using ElviLor.Models;
using ElviLor.Utils;
using ElviLor.Utils.Extensions;
using ElviLor.Web.ViewModel.Attributes.Grid.DataTables;
using ElviLor.Web.ViewModel.Attributes.Grid.Kendo;
using Newtonsoft.Json;

namespace ElviLor.Web.Models.Entities
{
    /// <summary>
    /// Because of MemberSerialization.OptOut, Json.NET writes every public property except those
    /// marked JsonIgnore.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true, Namespace = "http://carbon.example/v1.0")]
    [JsonObject(memberSerialization:MemberSerialization.OptOut)]
    public class JobHistoryFileModel : ICloneable
    {
        public virtual GuidString Guid { get; set; }
        public virtual GuidString FileGuid { get; set; }
        public virtual string Name { get; set; }
        public virtual long ContentSize { get; set; }

        /// <summary>
        /// This is computed from ContentSize on each read with the "#.#" pattern.
        /// </summary>
        public virtual string ContentSizeString => ByteSize.FromBytes(ContentSize).ToString("#.#");
        public virtual string ContentType { get; set; }

        public virtual bool IsImage { get; set; }
        public virtual bool IsAudio { get; set; }
        public virtual bool IsVideo { get; set; }
        public virtual string Content { get; set; }

        /// <summary>
        /// File is left out of JSON so the file entity itself is not serialized with the model.
        /// Clone still copies the reference.
        /// </summary>
        [JsonIgnore]
        public virtual IFile File { get; set; }

        public JobHistoryFileModel()
        {

        }

        /// <summary>
        /// The file argument is read with no null check. ContentSize takes OriginalContentSize, or
        /// 0 when that is null, and Guid and Content stay unset. Each media flag is false when
        /// MimeType is null; otherwise MimeUtils decides it.
        /// </summary>
        public JobHistoryFileModel(IFile file)
        {
            FileGuid = file.Guid;
            Name = file.Name;
            ContentSize = file.OriginalContentSize.GetValueOrDefault();
            ContentType = file.MimeType;
            File = file;
            IsImage = ContentType != null && MimeUtils.IsImageMimeType(ContentType);
            IsVideo = ContentType != null && MimeUtils.IsVideoMimeType(ContentType);
            IsAudio = ContentType != null && MimeUtils.IsAudioMimeType(ContentType);
        }

        /// <summary>
        /// Each property is assigned to a new instance, so File and the strings are shared with the
        /// original rather than duplicated.
        /// </summary>
        public virtual object Clone()
        {
            return new JobHistoryFileModel()
            {
                FileGuid = this.FileGuid,
                Guid = this.Guid,
                Name = this.Name,
                ContentSize = this.ContentSize,
                ContentType = this.ContentType,
                Content = this.Content,
                File = this.File,
                IsImage = this.IsImage,
                IsVideo = this.IsVideo,
                IsAudio = this.IsAudio
            };
        }
    }

    [DataTablesGridSource]
    [KendoGridSource]
    public class JobHistoryDTO : AuditableModel<IJobHistory>
    {
        /// <summary>
        /// StartDate and ScheduledStartDate share one reading of SystemClock.UtcNow. Files and
        /// FileGuids stay null here.
        /// </summary>
        public JobHistoryDTO()
        {
            HistoryId = 0;
            Sequence = 0;
            JobStatus = StatusState.Pending;
            SuccessFlag = false;
            StartDate = ScheduledStartDate = SystemClock.UtcNow;
            MetaData = new MetaDataModel();
        }

        /// <summary>
        /// Fills the same fields as ToModel; Files stays empty, as no FileGuids are given.
        /// </summary>
        public JobHistoryDTO(IJobHistory history)
        {
            // Unlike ToModel, this path has no null check on history. It reads JobName and
            // JobDescription with ?., so a history without a Job gives null names.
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

            JobGuid = history.JobGuid;
            JobName = history.Job?.Name;
            JobDescription = history.Job?.Description;
            // Files is set to an empty list and FileGuids stays null, so HasFiles keeps its
            // default of false.
            Files = new List<JobHistoryFileModel>();
            base.ToModel(history);
        }

        /// <summary>
        /// Neither the constructor nor ToModel sets this flag.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// With a null entity, only base.ToModel runs and every property here keeps its prior
        /// value.
        /// </summary>
        public override void ToModel(IJobHistory entity)
        {
            if (entity != null)
            {
                JobStatus = entity.JobStatus;
                HistoryId = entity.HistoryId;
                JobGuid = entity.JobGuid;
                JobKey = entity.JobKey;
                Output = entity.Output;
                SuccessFlag = entity.SuccessFlag;
                ScheduledStartDate = entity.ScheduledStartDate;
                StartDate = entity.StartDate;
                ExpectedEndDate = entity.ExpectedEndDate;
                EndDate = entity.EndDate;
                Elapsed = entity.Elapsed;
                Duration = entity.Duration;
                DurationAVG = entity.DurationAVG;

                IsProgressFlag = entity.IsProgressFlag;
                ProgressPercent = entity.ProgressPercent;
                ProgressBatch = entity.ProgressBatch;
                ProgressCurrentGuid = entity.ProgressCurrentGuid;
                ProgressCurrentID = entity.ProgressCurrentID;
                ProgressCurrentKey = entity.ProgressCurrentKey;
                ProgressTotal = entity.ProgressTotal;

                Exception = entity.Exception;
                StackTrace = entity.StackTrace;
                CorrelationGuid = entity.CorrelationGuid;
                HistoryGuid = entity.HistoryGuid;
                MetricGuid = entity.MetricGuid;

                MetaData = entity.MetaData;
                Sequence = entity.Sequence;
                JobGroup = entity.JobGroup;
                CronExpression = entity.CronExpression;

                IsVectorFlag = entity.IsVectorFlag;
                StartVector = entity.StartVector;
                EndVector = entity.EndVector;
                ProgressVector = entity.ProgressVector;

                IsCoordinateFlag = entity.IsCoordinateFlag;
                StartCoordinate = entity.StartCoordinate;
                EndCoordinate = entity.EndCoordinate;
                ProgressCoordinate = entity.ProgressCoordinate;

                // Files is rebuilt on every call, which drops any earlier entries.
                Files = new List<JobHistoryFileModel>();

                // FileGuids is not read from the entity, so it must be assigned before ToModel for
                // any files to load.
                if (FileGuids != null)
                {
                    // One directory context serves all lookups in this call and is disposed when
                    // the using block ends.
                    using (var context =  BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
                    {
                        foreach (var fileGuid in this.FileGuids)
                        {
                            var file = context.FileRepository.Find(fileGuid);

                            // A Guid that matches no file is skipped.
                            if (file != null)
                                Files.Add(new JobHistoryFileModel(file));
                        }
                    }
                }


                // Without a Job, JobName and JobDescription keep whatever values they held before.
                if (entity.Job != null)
                {
                    JobName = entity.Job.Name;
                    JobDescription = entity.Job.Description;
                }


                // This counts Guids, not resolved files. For example, with two Guids where one
                // matches no file, HasFiles is true and Files holds one entry.
                HasFiles = FileGuids != null && FileGuids.Any();

            }

            base.ToModel(entity);
        }


        public virtual List<JobHistoryFileModel> Files { get; set; }
        /// <summary>
        /// The caller supplies this, and ToModel turns it into Files.
        /// </summary>
        public IEnumerable<GuidString> FileGuids { get; set; }

        /// <summary>
        /// Returns an instance built by the default constructor. None of this object's values are
        /// carried over.
        /// </summary>
        public object Clone()
        {
            return new JobHistoryDTO();
        }

       
        public int HistoryId { get; set; }

        /// <summary>
        /// This is Pending after the default constructor; otherwise it holds the entity's status.
        /// </summary>
        public StatusState JobStatus { get; set; }


        public bool HasFiles { get; set; }

        public string JobName { get; set; }
        public string JobDescription { get; set; }
        public GuidString JobGuid { get; set; }
        public string JobKey { get; set; }
        public string Output { get; set; }
        public bool SuccessFlag { get; set; }
        /// <summary>
        /// The scheduled start and start dates are non-nullable and default to the construction
        /// time. The expected end, end, elapsed and duration values stay null when the entity has
        /// none.
        /// </summary>
        public DateTime ScheduledStartDate { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? ExpectedEndDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? Elapsed { get; set; }
        public TimeSpan? Duration { get; set; }
        public TimeSpan? DurationAVG { get; set; }
        public bool IsProgressFlag { get; set; }
        /// <summary>
        /// Progress fields are copied as given. Nothing here relates ProgressPercent to
        /// ProgressBatch or ProgressTotal.
        /// </summary>
        public decimal ProgressPercent { get; set; }
        public long ProgressBatch { get; set; }
        public GuidString? ProgressCurrentGuid { get; set; }
        public long ProgressCurrentID { get; set; }
        public string ProgressCurrentKey { get; set; }
        public long ProgressTotal { get; set; }
        public string Exception { get; set; }
        public string StackTrace { get; set; }
        public GuidString? CorrelationGuid { get; set; }
        public GuidString? HistoryGuid { get; set; }
        public GuidString? MetricGuid { get; set; }
        /// <summary>
        /// Both mapping paths take this from the entity, replacing the empty MetaDataModel that the
        /// default constructor creates.
        /// </summary>
        public MetaDataModel MetaData { get; set; }
        public int Sequence { get; set; }
        public string JobGroup { get; set; }
        public string CronExpression { get; set; }
        /// <summary>
        /// Vector and coordinate values are copied alongside their flags, and the flags are not
        /// checked before copying.
        /// </summary>
        public bool IsVectorFlag { get; set; }
        public Vector3 StartVector { get; set; }
        public Vector3 EndVector { get; set; }
        public Vector3 ProgressVector { get; set; }
        public bool IsCoordinateFlag { get; set; }
        public GeoCoordinateModel StartCoordinate  { get; set; }
        public GeoCoordinateModel EndCoordinate { get; set; }
        public GeoCoordinateModel ProgressCoordinate { get; set; }
    }
}
