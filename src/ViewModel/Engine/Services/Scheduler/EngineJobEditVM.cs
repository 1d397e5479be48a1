using ElviLor.Abstractions.Enums;
using ElviLor.Abstractions.Extensions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Attributes.Edit;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Web.ViewModel.Business;
using ElviLor.Web.ViewModel.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.ViewModel.Engine.Services.Scheduler
{
    /// <summary>
    /// ViewModel for a single <see cref="IJob"/> entity.
    /// </summary>
    public class EngineJobEditVM : BaseDirectoryComponentVM<EngineJobEditVM, IJob, Components.Job.IJobComponent>
    {
        #region Constructors

        /// <summary>
        /// Initalzies a new instance of the <see cref="EngineJobEditVM"/> class.
        /// </summary>
        public EngineJobEditVM() : base()
        {

        }

        /// <summary>
        /// Initalzies a new instance of the <see cref="EngineJobEditVM"/> class.
        /// </summary>
        /// <param name="job">The IJob entity this viewmodel represents.</param>
        public EngineJobEditVM(IJob job) : base(job)
        {

        }

        #endregion
        #region Methods

        /// <summary>
        /// This method is called whenever the viewmodel is initialized. It is the
        /// first method called in the viewmodel lifecycle, thus
        /// all variables should be initialized when this method is called.
        /// </summary>
        public override void InitVM()
        {
            // Base initialization runs first so that inherited state exists before the loaded flag
            // is set.
            base.InitVM();
            IsLoaded = true;
        }

        /// <summary>
        /// This method is called whenever a new IJob entity is to be created.
        /// </summary>
        /// <returns>Returns a new, instantiated IJob entity.</returns>
        public override IJob CreateEntity()
        {
            // A new job is named "New Job" and, when any component is listed, is bound to the
            // first listed component so it starts with a component selected.
            var job = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().JobRepository.Create();
            job.Name = "New Job";
            var items = this.ComponentListVM.GetItems();
            // With no components listed, ComponentGuid keeps whatever value the repository's
            // Create gave it.
            if (items != null && items.Any())
                job.ComponentGuid = items.FirstOrDefault().Key;
            return job;
        }

        /// <summary>
        /// This method is called whenever the viewmodel is setup. This is called
        /// after viewmodel initialization, thus all variables have been initialized
        /// and form the front-end have been filled-out by the user.
        /// </summary>
        public override void SetupVM()
        {
            base.SetupVM();

            // Entity is null when no job exists yet; the cron expression then gets a default so
            // the form is not empty.
            var entity = this.Entity;
            if (entity != null)
            {
                this.Guid = entity.Guid;
                this.CronExpression = entity.CronExpression;
                this.JobGroup = entity.JobGroup;
                this.Sequence = entity.Sequence;
                this.MetaData = entity.MetaData;
                this.Histogram = entity.Histogram;
                this.Tags = entity.Tags;
                this.LastRunMessage = entity.LastRunMessage;
                this.IsTrackHistoryFlag = entity.IsTrackHistoryFlag;
                this.HistoryKeepCount = entity.HistoryKeepCount;
                this.LastRunDuration = entity.LastRunDuration;
                this.LastRunDurationAvg = entity.LastRunDurationAvg;
                this.LastRunSuccessFlag = entity.LastRunSuccessFlag;
                this.LastRunHistoryGuid = entity.LastRunHistoryGuid;
                this.LastRunDate = entity.LastRunDate;

                // The component name is looked up only for a non-empty component id, and stays
                // unset when the repository finds no match.
                if (entity.ComponentGuid.IsEmpty is false)
                {
                    var component = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ComponentRepository.Find(entity.ComponentGuid);
                    if (component != null)
                        this.ComponentName = component.Name;
                }
            }
            else
            {
                // Six-field cron expression with seconds first: it fires at second 0 of every
                // minute, with "?" leaving the day-of-week unspecified.
                this.CronExpression = "0 * * * * ?";
            }
        }

        /// <summary>
        /// This method is called when a record is about to be saved. This
        /// method is always called before editing/adding takes place, thus
        /// no saving has been done yet.
        /// </summary>
        public override void UpdateEntity()
        {
            // Base fields are copied before the job-specific ones; only the fields edited on the
            // form are written back, while run statistics, tags, metadata and histogram stay as
            // stored.
            base.UpdateEntity();

            var entity = Entity;
            if (entity != null)
            {
                entity.CronExpression = this.CronExpression;
                entity.JobGroup = this.JobGroup;
                entity.Sequence = this.Sequence;
                entity.IsTrackHistoryFlag = this.IsTrackHistoryFlag;
                entity.HistoryKeepCount = this.HistoryKeepCount;
            }
        }

        /// <summary>
        /// Obtains an IJob entity by the specified unique identifier.
        /// </summary>
        /// <param name="guid">The unique identifier of the entity to obtain.</param>
        /// <returns>Returns an IJob entity object should it exist.</returns>
        public override IJob GetEntity(GuidString guid)
        {
            // An empty identifier means no job is selected, so the repository is not queried.
            if (guid == GuidString.Empty)
                return null;
            
            // Returns whatever the job repository finds for the id, which the caller must be ready
            // to receive as null.
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().JobRepository.Find(guid);
        }

        /// <summary>
        /// Removes the record from the data source.
        /// </summary>
        /// <param name="model">
        /// An EngineJobEditVM instance can be passed should the
        /// record be known when this method is called. If no model
        /// is passed, the entity is retrieved from the DB (should it
        /// exist prior).
        /// </param>
        /// <returns>Returns true upon successful removal.</returns>
        public override bool RemoveRecord(EngineJobEditVM model = null)
        {
            // The saving flag is raised and pushed to the front end before repository work so the
            // Save button, bound to IsSaving, is disabled during the operation.
            IsSaving = true;
            PushUpdates();

            // The finally block always clears the saving flag, even when Remove or Save throws;
            // the exception still propagates, so this method never returns false.
            try
            {
                var jobRepo = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().JobRepository;

                // remove the entity
                jobRepo.Remove(Entity);
                // Remove only stages the deletion; nothing is persisted until Save runs.
                jobRepo.Save();

                // The removal message is raised only after Save completes without throwing.
                ViewModelItemChanged.Invoke(this, new Events.VMItemChangedEventArgs
                {
                    Success = true,
                    Message = $"Job removed successfully."
                });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            return true;
        }

        /// <summary>
        /// Saves all the changes made for this entity.
        /// </summary>
        /// <param name="model">
        /// An EngineJobEditVM instance can be passed should the
        /// record be known when this method is called. If no model
        /// is passed, the entity is retrieved from the DB (should it
        /// exist prior to this save attempt).
        /// </param>
        /// <returns>Returns true upon successful save.</returns>
        /// <returns>Returns false upon failed save.</returns>
        public override bool SaveRecord(EngineJobEditVM model = null)
        {
            // The saving flag is raised and pushed before work begins so the Save button is
            // disabled; the finally block clears it on every exit, including the duplicate return.
            IsSaving = true;
            PushUpdates();

            try
            {
                var jobRepo = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().JobRepository;

                // update the entity with any changed parameters
                this.UpdateEntity();

                // The duplicate check applies only to new jobs; updates to an existing job skip
                // it.
                if (IsAdd)
                {
                    // check for duplicate entities
                    if (DuplicateExists(jobRepo))
                    {
                        // A duplicate ends the save with false before anything is added or saved;
                        // the form values already copied into Entity remain.
                        ViewModelItemChanged.Invoke(this, new Events.VMItemChangedEventArgs
                        {
                            Success = false,
                            Message = $"Job '{Name}' already exists."
                        });

                        // Returning from inside try still runs the finally block, so the saving
                        // flag is reset.
                        return false;
                    }

                    // add new entity
                    jobRepo.Add(Entity);
                }
                else
                {
                    // update the entity
                    jobRepo.Update(Entity);
                }

                // save changes.
                jobRepo.Save();

                // save the parameters.
                jobRepo.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

                // set guid.
                _guid = Entity.Guid;

                // Success is reported only after entity and parameter saves complete; an exception
                // from either skips this event and propagates to the caller.
                ViewModelItemChanged.Invoke(this, new Events.VMItemChangedEventArgs
                {
                    Success = true,
                    Message = $"Job saved successfully."
                });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            // True here means every save step finished without throwing.
            return true;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets/sets if the save button has been activated.
        /// </summary>
        [EditCommand("Save", "Save", ButtonClass = "btn-primary", CommandType = CommandType.Submit)]
        [EditFieldConfig("disable", nameof(IsSaving))]
        public bool SaveButton { get; set; }

        /// <summary>
        /// Gets/sets if the run current job button has been activated.
        /// </summary>
        [EditCommand(1, "Run", "Run", ButtonClass = "btn btn-secondary pull-right", CommandType = CommandType.Button, CommandFunction = nameof(RunJob))]
        public bool RunCurrentJobButton { get; set; }

        /// <summary>
        /// Gets/sets if the schedule current job button has been activated.
        /// </summary>
        [EditCommand(2, "Schedule", "Schedule", ButtonClass = "btn btn-secondary pull-right", CommandType = CommandType.Button, CommandFunction = nameof(ScheduleJob))]
        public bool ScheduleCurrentJobButton { get; set; }

        /// <summary>
        /// Gets/sets the associated component name.
        /// </summary>
        public string ComponentName
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Gets/sets the job's group.
        /// </summary>
        [EditField(5, "Group", FieldType.TextInput)]
        public string JobGroup
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Gets/sets the job's sequence.
        /// </summary>
        [EditField(6, "Sequence", FieldType.Number)]
        public int? Sequence
        {
            get => Get<int?>();
            set => Set(value);
        }

        /// <summary>
        /// Gets/sets the job's cron expression.
        /// </summary>
        public string CronExpression
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Gets/sets the job's meta data.
        /// </summary>
        public ElviLor.Models.MetaDataModel MetaData
        {
            get => Get<ElviLor.Models.MetaDataModel>();
            set => Set(value);
        }

        /// <summary>
        /// Gets/sets the job's histogram data.
        /// </summary>
        public ElviLor.Models.ChartModel.Histogram Histogram
        {
            get => Get<ElviLor.Models.ChartModel.Histogram>();
            set => Set(value);
        }

        /// <summary>
        /// Gets/sets the job's tags.
        /// </summary>
        public IEnumerable<string> Tags
        {
            get => Get<IEnumerable<string>>();
            set => Set(value);
        }

        /// <summary>
        /// Gets/sets the last return message when this job ran.
        /// </summary>
        public string LastRunMessage
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Gets/sets if this job will track the history of every execution.
        /// </summary>
        public bool IsTrackHistoryFlag
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets/sets the number of runs to keep in history.
        /// If zero, no execution history will be retained.
        /// </summary>
        public int HistoryKeepCount
        {
            get => Get<int>();
            set => Set(value);
        }

        /// <summary>
        /// Gets/sets the duration it took for this job to complete on the last run.
        /// </summary>
        public TimeSpan? LastRunDuration
        {
            get => Get<TimeSpan?>();
            set => Set(value);
        }

        /// <summary>
        /// Gets/sets the duration of all job executions (calculated average).
        /// </summary>
        public TimeSpan? LastRunDurationAvg
        {
            get => Get<TimeSpan?>();
            set => Set(value);
        }

        /// <summary>
        /// Gets/sets if the last run was successful.
        /// </summary>
        public bool LastRunSuccessFlag
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets/sets the date/time of the last run.
        /// </summary>
        public DateTime? LastRunDate
        {
            get => Get<DateTime?>();
            set => Set(value);
        }

        /// <summary>
        /// Gets/sets the latest job history item.
        /// </summary>
        public GuidString? LastRunHistoryGuid
        {
            get => Get<GuidString?>();
            set => Set(value);
        }

        #endregion
        #region Submission Methods

        /// <summary>
        /// The property setter acts as the Run button's command: binding any value triggers the
        /// run, and the getter always returns null so no value round-trips.
        /// </summary>
        public string RunJob
        {
            get => null;
            set
            {
                // When no scheduler service is available, or it refuses the job (a disabled one),
                // nothing runs and the page is told so.
                var service = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Services.Scheduler.ISchedulerCarbonService>();
                var result = service?.ExecuteJobByGuid(this.Guid);

                ViewModelItemChanged.Invoke(this, new Events.VMItemChangedEventArgs
                {
                    Success = result?.Result == ElviLor.Scheduler.ResultCode.Success,
                    Message = service == null ? "Job has not been run: there is no scheduler." : result.Result == ElviLor.Scheduler.ResultCode.Success ? $"Job has been run." : result.ResultMessage
                });
            }
        }

        /// <summary>
        /// The property setter acts as the Schedule button's command; the getter always returns
        /// null.
        /// </summary>
        public string ScheduleJob
        {
            get => null;
            set
            {
                var service = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Services.Scheduler.ISchedulerCarbonService>();
                // A missing service answers as a scheduler that is not running.
                var response = service?.ScheduleJobByGuid(this.Guid) ?? new ElviLor.Scheduler.SchedulerResult { Result = ElviLor.Scheduler.ResultCode.ServiceNotRunning, ResultMessage = "The scheduler is not running." };
                if (response != null)
                {
                    // Success raises a success message, any other result code the scheduler's
                    // message.
                    if (response.Result == ElviLor.Scheduler.ResultCode.Success)
                    {
                        ViewModelItemChanged.Invoke(this, new Events.VMItemChangedEventArgs
                        {
                            Success = true,
                            Message = $"Job has been scheduled."
                        });
                    }
                    else
                    {
                        // Shows the scheduler's own message when present, otherwise a generic
                        // failure text.
                        ViewModelItemChanged.Invoke(this, new Events.VMItemChangedEventArgs
                        {
                            Success = false,
                            Message = (response.ResultMessage ?? "Job has not been scheduled.")
                        });
                    }
                }
            }
        }

        #endregion
    }
}
