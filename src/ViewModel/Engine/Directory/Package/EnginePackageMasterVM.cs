/*
 * Pairs a package list and a package editor resolved from the service locator and keeps them in
 * step. Any add, save or remove success on the editor sets the list's Refresh flag. Commands
 * raised by either side are executed on the other. Both view models are registered in InnerModels
 * under their type names.
 */
using System;
using System.Text.Json.Serialization;

using ElviLor.Managers;
using ElviLor.Managers.Extensions;
using ElviLor.Managers.Utils;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;

using ElviLor.Web.ViewModel.Base;
using ElviLor.Components;
using ElviLor.Web.Events;
using ElviLor.Abstractions.Types;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base.Services.Scheduler;
using ElviLor.Configuration;
using ElviLor.Managers.Types;
using ElviLor.Managers.Events;
using ElviLor.Features;
using ElviLor.Extensions;
using ElviLor.Web.Http;
using ElviLor.Utils;

using static System.Convert;

namespace ElviLor.Web.ViewModel.Engine.Directory.Package
{
    public class EnginePackageMasterVM : MasterVM<BaseVM>
    {
        public EnginePackageMasterVM() : base()
        {
            var list = ServiceLocator.Current.GetInstance<EnginePackageListVM>();
            var edit = ServiceLocator.Current.GetInstance<EnginePackageEditVM>();
            

            edit.OnRemoveSuccess += () => 
            {  
                list.Refresh = true;
            };

            edit.OnAddSuccess += () => 
            {  
                list.Refresh = true;
            };

            edit.OnSaveSuccess += () => 
            {  
                list.Refresh = true;
            };
            
            list.OnCommand += delegate(object sender, ViewModelCommandEventArgs args) 
            {
                edit.ExecuteVMCommand(args);
            };

            edit.OnCommand += delegate(object sender, ViewModelCommandEventArgs args) 
            {
                list.ExecuteVMCommand(args);
            };

            InnerModels.Add(list.GetType().Name, list);
            InnerModels.Add(edit.GetType().Name, edit);

            // Creates a bool binding over whether the list's selected Key equals the editor's
            // SelectedGuid.
            Binding.Create<bool>(() => list.Key == edit.SelectedGuid);
        }
    }
}
