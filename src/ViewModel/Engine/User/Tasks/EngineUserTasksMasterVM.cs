/*
 * Builds the task screen from four sub view models resolved through ServiceLocator and connects
 * them. Add, remove and save successes on the entity and master view models, as well as deleting a
 * list from the master, set Refresh on the list view model so it reloads. Each command raised by
 * the list, entity or master view model is forwarded to the other two. A Key change on the list
 * becomes the master's SelectedGuid. GetSubVM returns these same instances by type name.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.User.Tasks
{
    public class EngineUserTasksMasterVM : NotifiableVM<EngineUserTasksMasterVM>
    {
        private readonly EngineTaskListEntityVM _taskListEntityVM;
        private readonly EngineTaskListMasterVM _taskListMasterVM;
        /// <summary>
        /// Resolved but not connected to any event; it is reached only through GetSubVM.
        /// </summary>
        private readonly EngineTaskListItemEntityVM _taskListItemEntityVm;

        private readonly EngineTaskListVM _taskListVM;

        public EngineUserTasksMasterVM()
        {
            //Setup TaskLists
            _taskListVM = ServiceLocator.Current.GetInstance<EngineTaskListVM>();
            _taskListEntityVM = ServiceLocator.Current.GetInstance<EngineTaskListEntityVM>();
            _taskListMasterVM = ServiceLocator.Current.GetInstance<EngineTaskListMasterVM>();
            _taskListItemEntityVm = ServiceLocator.Current.GetInstance<EngineTaskListItemEntityVM>();

            // Any change to a list's existence or contents makes the list view reload its names
            // and badges.
            _taskListEntityVM.OnRemoveSuccess += () => { _taskListVM.Refresh = true; };
            _taskListEntityVM.OnAddSuccess += () => { _taskListVM.Refresh = true; };
            _taskListEntityVM.OnSaveSuccess += () => { _taskListVM.Refresh = true; };

            _taskListMasterVM.OnDeleteTaskList += () => { _taskListVM.Refresh = true; };
            _taskListMasterVM.OnRemoveSuccess += () => { _taskListVM.Refresh = true; };
            _taskListMasterVM.OnAddSuccess += () => { _taskListVM.Refresh = true; };
            _taskListMasterVM.OnSaveSuccess += () => { _taskListVM.Refresh = true; };

            // Each command from the list goes to both the entity view model and the master view
            // model.
            _taskListVM.OnCommand += (object sender, ViewModelCommandEventArgs args) =>
            {
                _taskListEntityVM.ExecuteVMCommand(args);
            };
            _taskListVM.OnCommand += (object sender, ViewModelCommandEventArgs args) =>
            {
                _taskListMasterVM.ExecuteVMCommand(args);
            };
            _taskListVM.PropertyChanged += (sender, e) =>
            {
                // Only Key changes are forwarded; choosing a list in the list view loads it into
                // the master.
                if (e.PropertyName == nameof(EngineTaskListVM.Key))
                {
                    _taskListMasterVM.SelectedGuid = _taskListVM.Key;
                }
            };
            _taskListEntityVM.OnCommand += (object sender, ViewModelCommandEventArgs args) =>
            {
                _taskListVM.ExecuteVMCommand(args);
            };
            _taskListEntityVM.OnCommand += (object sender, ViewModelCommandEventArgs args) =>
            {
                _taskListMasterVM.ExecuteVMCommand(args);
            };
            _taskListMasterVM.OnCommand += (object sender, ViewModelCommandEventArgs args) =>
            {
                _taskListVM.ExecuteVMCommand(args);
            };
            _taskListMasterVM.OnCommand += (object sender, ViewModelCommandEventArgs args) =>
            {
                _taskListEntityVM.ExecuteVMCommand(args);
            };
            ElviLor.Utils.Binding.Create<bool>(() => _taskListVM.Key == _taskListMasterVM.SelectedGuid);
        }

        public override BaseVM GetSubVM(string vmTypeName)
        {
            // Names are compared with the simple type name, and names that match none of the four
            // fall back to the base lookup.
            if (vmTypeName == typeof(EngineTaskListItemEntityVM).Name)
                return _taskListItemEntityVm;
            
            if (vmTypeName == typeof(EngineTaskListEntityVM).Name)
                return _taskListEntityVM;

            if (vmTypeName == typeof(EngineTaskListMasterVM).Name)
                return _taskListMasterVM;

            if (vmTypeName == typeof(EngineTaskListVM).Name)
                return _taskListVM;

            return (base.GetSubVM(vmTypeName));
        }
    }
}
