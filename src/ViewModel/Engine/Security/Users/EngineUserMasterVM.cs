/*
 * Wires a user list and a user editor into one master view. Any add, save or remove in the editor
 * sets the list to refresh, each one's commands are forwarded to the other, and a binding ties the
 * list's Key to the editor's SelectedGuid.
 */
using Autofac;
using ElviLor.Abstractions.Managers;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Utils;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Security.Users;

public class EngineUserMasterVM : MasterVM<BaseVM>
{
    public EngineUserMasterVM() : base()
    {
        var list = ServiceLocator.Current.GetInstance<EngineUserListVM>();
        var edit = ServiceLocator.Current.GetInstance<EngineUserEditVM>();
        edit.OnRemoveSuccess += () => { list.Refresh = true; };
        edit.OnAddSuccess += () => { list.Refresh = true; };
        edit.OnSaveSuccess += () => { list.Refresh = true; };
        list.OnCommand += (sender, args) => { edit.ExecuteVMCommand(args); };
        edit.OnCommand += (sender, args) => { list.ExecuteVMCommand(args); };
        InnerModels.Add(list.GetType().Name, list);
        InnerModels.Add(edit.GetType().Name, edit);
        Binding.Create(() => list.Key == edit.SelectedGuid);
    }
}
