/*
 * Joins the history list and the history edit view model into one master screen. Both come from
 * the service locator, and the three links are made only when both resolve. Selecting a run in the
 * list loads its Guid into the edit VM. Asking to show all history cancels the edit and clears the
 * list's job filter. A refresh request from the edit VM reruns the list query. GetSubVM returns
 * either child by its type name.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Engine.CarbonApps;
using ElviLor.Data.Directory.Entities;
using System;

namespace ElviLor.Web.ViewModel.Engine.Services.Scheduler
{
    public class EngineJobHistoryMasterVM : NotifiableVM<EngineJobHistoryMasterVM>
    {
        private readonly EngineJobHistoryEditVM _engineJobHistoryEditVM;
        private readonly EngineJobHistoryListVM _engineJobHistoryListVM;

        public EngineJobHistoryMasterVM()
        {

            _engineJobHistoryListVM = ServiceLocator.Current.GetInstance<EngineJobHistoryListVM>();
            _engineJobHistoryEditVM = ServiceLocator.Current.GetInstance<EngineJobHistoryEditVM>();


            if (_engineJobHistoryListVM != null && _engineJobHistoryEditVM != null)
            {
                _engineJobHistoryListVM.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "SelectedGuid")
                    {
                        // An empty Guid is ignored, so clearing the selection leaves the edit VM
                        // on its last run.
                        if (!_engineJobHistoryListVM.SelectedGuid.IsEmpty)
                        {
                            _engineJobHistoryEditVM.Guid = _engineJobHistoryListVM.SelectedGuid;
                        }
                    }
                };

                _engineJobHistoryListVM.OnShowAllHistory += () =>
                {
                    _engineJobHistoryEditVM.CancelEntity = true;
                    // Setting JobGuid to empty reruns the list query without the job condition.
                    _engineJobHistoryListVM.JobGuid = GuidString.Empty;
                };

                _engineJobHistoryEditVM.OnRefresh += () =>
                {
                    _engineJobHistoryListVM.Refresh = true;
                };
            }

            IsLoaded = true;
        }



        public override BaseVM GetSubVM(string vmTypeName)
        {
            if (vmTypeName == typeof(EngineJobHistoryListVM).Name)
            {
                return _engineJobHistoryListVM;
            }
            else if (vmTypeName == typeof(EngineJobHistoryEditVM).Name)
            {
                return _engineJobHistoryEditVM;
            }
            return base.GetSubVM(vmTypeName);
        }
    }
}
