/*
 * Pairs the package store list and edit view models, both resolved from the service locator. A
 * successful add, save or remove in the editor flags the list for refresh, and commands raised by
 * either side are executed on the other. Both are registered in InnerModels under their type
 * names.
 */
using System;
using System.Linq.Expressions;
using ElviLor.Utils;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Base.List;
using ElviLor.Web.Events;

namespace ElviLor.Web.ViewModel.Engine.Directory.PackageStore
{
    public partial class EnginePackageStoreMasterVM : MasterVM<BaseVM>
    {

        #region Constructors

        public EnginePackageStoreMasterVM(): base(Array.Empty<BaseVM>())
        {
            var list = ServiceLocator.Current.GetInstance<EnginePackageStoreListVM>();
            var edit = ServiceLocator.Current.GetInstance<EnginePackageStoreEditVM>();
            
            // Each success event only sets list.Refresh; the reload itself happens wherever the
            // list acts on that flag.
            edit.OnRemoveSuccess += () => {
                list.Refresh = true;
            };
            edit.OnAddSuccess += () => {
                list.Refresh = true;
            };
            edit.OnSaveSuccess += () => {
                list.Refresh = true;
            };
            
            // Commands are relayed in both directions, so each view model executes what the other
            // raises.
            list.OnCommand += (sender, args) =>
            {
               edit.ExecuteVMCommand(args);
            };
            edit.OnCommand += (sender, args) =>
            {
               list.ExecuteVMCommand(args);
            };
                        
            // set up the default viewmodel
            InnerModels.Add(list.GetType().Name, list);
            InnerModels.Add(edit.GetType().Name, edit);
            
            // The binding expression ties the list's Key to the editor's SelectedGuid, keeping the
            // selection in step between the two.
            Binding.Create(() => list.Key == edit.SelectedGuid);
        }

        #endregion
    }
}
