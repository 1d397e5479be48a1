/*
 * Coordinates the scheduler page's three child view models, each taken from the service locator:
 * the scheduler overview, the job editor and the job history list. Selection changes in the
 * overview are pushed into the editor, and when the editor stops saving, the overview reloads its
 * job list. A background task scheduler started in the constructor runs a SchedulerWatchTask that
 * holds this instance. Update refreshes the overview's scheduler state and flags the history list
 * for refresh, and GetSubVM lets callers reach the children by type name.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Scheduler;
using ElviLor.Web.ViewModel.Attributes.SubVM;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Services.Scheduler;

public class EngineSchedulerMasterVM : NotifiableVM<EngineSchedulerMasterVM>
{
    public EngineSchedulerVM _engineSchedulerVm;
    public EngineJobEditVM _jobEditEntityVm;
    public EngineJobHistoryListVM _engineJobHistoryListVM;

    private global::ElviLor.TaskScheduler.Scheduler? _scheduler;
    
    public void Update()
    {
        _engineSchedulerVm.UpdateSchedulerState();
        
        _engineJobHistoryListVM.Refresh = true;
    }

    public EngineSchedulerMasterVM()
    {
        _scheduler = new TaskScheduler.Scheduler(5);
        _scheduler.AddTask(new SchedulerWatchTask(this), TaskScheduler.Schedule.Every(5));
        _scheduler.Start();

        _engineSchedulerVm = ServiceLocator.Current.GetInstance<EngineSchedulerVM>();
        _jobEditEntityVm = ServiceLocator.Current.GetInstance<EngineJobEditVM>();
        _engineJobHistoryListVM = ServiceLocator.Current.GetInstance<EngineJobHistoryListVM>();

        _engineSchedulerVm.PropertyChanged += (sender, e) =>
        {
            // An empty selection means a new job, so the editor starts a new record; otherwise the
            // selected string must parse as a GuidString.
            if (e.PropertyName is nameof(_engineSchedulerVm.SelectedGuid))
            {
                if (string.IsNullOrEmpty(_engineSchedulerVm.SelectedGuid))
                {
                    _jobEditEntityVm.AddEntity = null;
                }
                else
                {
                    _jobEditEntityVm.SelectedGuid = Abstractions.Types.GuidString.Parse(_engineSchedulerVm.SelectedGuid);
                }
            }
        };
        
        // Acts only when IsSaving turns false, which marks the end of a save, so the overview
        // reloads Jobs and shows the saved job; changes to true are ignored.
        _jobEditEntityVm.PropertyChanged += (sender, e) =>
        {
            if (e.PropertyName is nameof(_jobEditEntityVm.IsSaving))
            {
                if (!_jobEditEntityVm.IsSaving)
                {
                    _engineSchedulerVm.UpdateJobs();
                }
            }
        };
    }
    
    /// <summary>
    /// Matches on each child's class name as produced by nameof; any other name falls through to
    /// the base lookup.
    /// </summary>
    public override BaseVM GetSubVM(string vmTypeName)
    {
        if (vmTypeName is nameof(EngineJobEditVM))
        {
            return _jobEditEntityVm;
        } else if (vmTypeName is nameof(EngineSchedulerVM))
        {
            return _engineSchedulerVm;
        } else if (vmTypeName is nameof(EngineJobHistoryListVM))
        {
            return _engineJobHistoryListVM;
        }
        
        return base.GetSubVM(vmTypeName);
    }
}
