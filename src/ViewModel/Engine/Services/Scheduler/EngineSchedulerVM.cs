/*
 * Backs the scheduler overview page. It reports the scheduler's state, the count of stored jobs,
 * the jobs themselves and the scheduled jobs in firing order, and it accepts job commands.
 * Commands arrive as write-only string properties that take a job's GUID string, resolve the
 * scheduler feature afresh, and do nothing when it is absent. UpdateSchedulerState and UpdateJobs
 * refresh data and push it to the page. UpdateSchedulerState runs at construction, on every
 * SchedulerEvent from the manager's event bus, and when the master view model calls it.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Scheduler;
using ElviLor.Engine.Bus;
using ElviLor.Logging;
using ElviLor.Managers.Engine;
using ElviLor.Scheduler;
using ElviLor.Services.Scheduler;
using ElviLor.ViewModel;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Attributes.Engine;
using ElviLor.Web.ViewModel.Attributes.Field;
using ElviLor.Web.ViewModel.Attributes.SubVM;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Enums;

namespace ElviLor.Web.ViewModel.Engine.Services.Scheduler;

public class EngineSchedulerVM : NotifiableVM<EngineSchedulerVM>
{
    public EngineSchedulerVM()
    {
        SchedulerData = new SchedulerData();

        TotalJobs = 0;

        var scheduler = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ISchedulerCarbonService>();

        if (scheduler is null)
        {
            CarbonLogger.LogError("Scheduler is required!");
        }
        else
        {
            CarbonLogger.LogInfo($"Scheduler {scheduler.Name}");
        }
        
        // The handler ignores the event's contents and rebuilds all scheduler state on any
        // SchedulerEvent.
        BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().EventBus.Add
        (
            new DelegateEventHandler<SchedulerEvent>(
                e =>
                {
                    UpdateSchedulerState();
                }));

        
        // Runs after the handler is registered, so the page starts with current state even before
        // any event arrives.
        UpdateSchedulerState();

        IsLoaded = true;
    }

    public int TotalJobs
    {
        get => Get<int>();
        set => Set(value);
    }
    
    /// <summary>
    /// The master starts a new job on an empty selection; the same selection again, which Set
    /// would pass over, still tells it, so a second new job in a row does not edit the saved one.
    /// </summary>
    public string SelectedGuid
    {
        get => Get<string>();
        set
        {
            if (value == SelectedGuid)
                Changed(() => SelectedGuid);
            else
                Set(value);
        }
    }
    
    /// <summary>
    /// Rebuilt from the repository on each read, wrapping every stored job in its own editor view
    /// model, set up for display.
    /// </summary>
    public IEnumerable<Observable> Jobs
    {
        get
        {
            using (var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<Features.Directory.IDirectoryCarbonFeature>().GetContext())
            {
                // The first ToList reads all rows while the context is still open; the outer
                // ToList builds the view models before the using block disposes the context.
                return context.JobRepository.ToList().Select(
                    (item) =>
                    {
                        var vm = new EngineJobEditVM(item);
                        
                        vm.SetupVM();
                        
                        return vm;
                    }).ToList();
            }
        }
    }

    public SchedulerData SchedulerData { get; private set; }

    public List<JobScheduleDetails> ScheduledJobs
    {
        get
        {
            var list = new List<JobScheduleDetails>();

            var scheduledJobs = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ISchedulerCarbonService>()?.ListScheduledJobs();

            // A missing scheduler or an empty set of scheduled jobs yields an empty list, never
            // null.
            if (scheduledJobs is not null && scheduledJobs.Any())
            {
                // Keeps only the detail values, earliest NextFireTime first; for jobs due in 30
                // and 10 minutes, the 10-minute job comes first.
                list = scheduledJobs.OrderBy(x => x.Value.NextFireTime).Select(y => y.Value).ToList();
            }
            
            return list;
        }
    }

    /// <summary>
    /// Setting a job's GUID string starts that job at once through the scheduler; reading always
    /// gives null, so the property acts only as a command.
    /// </summary>
    public string RunJob
    {
        get => null;
        set
        {
            var scheduler = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ISchedulerCarbonService>();

            CarbonLogger.LogDebug($"RunJob [Service: {scheduler} ] ...");

            if (scheduler is not null)
            {
                var guid = GuidString.Parse(value);
                
                scheduler.ExecuteJobByGuid(guid);
            }
        }
    }
    
    public string ScheduleJob
    {
        get => null;
        set
        {
            var scheduler = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ISchedulerCarbonService>();

            CarbonLogger.LogDebug($"ScheduleJob [Service: {scheduler} ] ...");

            if (scheduler is not null)
            {
                var guid = GuidString.Parse(value);
                
                var result = scheduler.ScheduleJobByGuid(guid);

                // Success raises a success message, any other result code the scheduler's
                // message; a null result leaves the page without feedback.
                if (result is not null)
                {
                    if (result.Result == ResultCode.Success)
                    {
                        ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs()
                        {
                            Success = true, 
                            Message = "Job has been scheduled."
                        });
                    } else
                    {
                        ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs()
                        {
                            Success = false, 
                            Message = result.ResultMessage ?? "Job has not been scheduled."
                        });
                    }
                }
            }
        }
    }
    
    public string UnScheduleJob
    {
        get => null;
        set
        {
            var scheduler = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ISchedulerCarbonService>();

            CarbonLogger.LogDebug($"UnScheduleJob [Service: {scheduler} ] ...");

            if (scheduler is not null)
            {
                var guid = GuidString.Parse(value);
                
                // The scheduler's boolean answer alone picks between the success and failure
                // messages.
                if (scheduler.UnScheduleJobByGuid(guid))
                {
                    ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs()
                    {
                        Success = true, 
                        Message = "Job has been un-scheduled."
                    });
                }
                else
                {
                    ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs()
                    {
                        Success = false, 
                        Message = "Job has not been un-scheduled."
                    });
                }
            }
        }
    }
    
    public string DeleteJob
    {
        get => null;
        set
        {
            var scheduler = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ISchedulerCarbonService>();

            CarbonLogger.Debug($"DeleteJob [Service: {scheduler} ] ...");

            if (scheduler is not null)
            {
                var guid = GuidString.Parse(value);
                
                // Unscheduling comes first so the scheduler no longer holds the job once its row
                // is gone; its result is ignored, so a job that was never scheduled is still
                // deleted.
                scheduler.UnScheduleJobByGuid(guid);

                using (var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<Features.Directory.IDirectoryCarbonFeature>().GetContext())
                {
                    var job = context.JobRepository.Find(guid);

                    context.JobRepository.Remove(job);
                    context.JobRepository.Save();

                    // Announces Jobs as changed so the page re-reads the list without the removed
                    // job.
                    UpdateJobs();
                }
            }
        }
    }
    
    /// <summary>
    /// Needs the scheduler feature to be registered, since its data is read without a null check.
    /// </summary>
    public void UpdateSchedulerState()
    {
        var scheduler = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ISchedulerCarbonService>();
        
        SchedulerData = scheduler!.GetSchedulerData();
        
        using (var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<Features.Directory.IDirectoryCarbonFeature>().GetContext())
        {
            TotalJobs = context.JobRepository.Count();
        }

        // SchedulerData's private setter and the computed ScheduledJobs raise no change
        // themselves, so both are announced here before PushUpdates sends them.
        Changed(() => ScheduledJobs);
        
        Changed(() => SchedulerData);
        
        PushUpdates();
    }

    /// <summary>
    /// Jobs is computed on read, so marking it changed and pushing makes the page fetch fresh rows;
    /// the master calls this after the editor finishes saving.
    /// </summary>
    public void UpdateJobs()
    {
        Changed(() => Jobs);

        PushUpdates();
    }
}
