/*
 * Scheduler task that, each time it runs, asks the scheduler master view model to update itself.
 */
using ElviLor.Abstractions.Context;
using ElviLor.Abstractions.Types;
using ElviLor.Data;
using ElviLor.TaskScheduler.Base;
using ElviLor.Context;
using System;

namespace ElviLor.Web.ViewModel.Engine.Services.Scheduler
{
    public class SchedulerWatchTask : BaseSchedulerTask<SchedulerWatchTask>
    {
        EngineSchedulerMasterVM _vm;


        // Note this is the VM and not the list VM.
        public SchedulerWatchTask(EngineSchedulerMasterVM vm)
        {
            _vm = vm;
        }

        /// <summary>
        /// A fixed identifier, built as a new GuidString on each read, so every instance reports
        /// the same Guid.
        /// </summary>
        public override GuidString Guid => new GuidString("b3cc77b5-9b75-4a11-a3a2-c9fb1c72abd2");

        public override void Execute(DataContext context)
        {
            // A null view model makes Execute do nothing.
            if(_vm != null)
            {
                _vm.Update();
            }
        }

    }
}
