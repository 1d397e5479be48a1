/*
 * Edits one package record in the directory. It loads a package by guid, or creates a blank one,
 * through the package repository reached from the carbon manager adapter's directory feature, and
 * writes changes back through that same repository. A save copies view-model values onto the
 * entity, adds or updates it depending on IsAdd, commits, and then raises ViewModelItemChanged. A
 * remove deletes and commits the same way. Both operations set IsSaving and push updates around
 * the repository work, so the view can show a busy state.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using ElviLor.Managers;
using ElviLor.Managers.Engine;
using ElviLor.Features.Directory;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.Events;
using ElviLor.Extensions;
using ElviLor.Abstractions.Extensions;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Abstractions.Managers;
namespace ElviLor.Web.ViewModel.Engine.Directory.Package
{
    public class EnginePackageEditVM : BaseDirectoryVM<EnginePackageEditVM, IPackage>
    {
        public EnginePackageEditVM()
        {
            
        }
        public EnginePackageEditVM(string id) : base(id)
        {
           
        }
        public EnginePackageEditVM(IPackage entity) : base(entity)
        {
        
        }

        public override void InitVM()
        {
            base.InitVM();

            IsLoaded = true;
        }
        public override IPackage CreateEntity()
        { 
            return 
                 GetManager<ICarbonManagerAdapter>()
                    .GetFeature<IDirectoryCarbonFeature>()
                    .GetContext()
                    .PackageRepository
                    .Create(); 
        }

        public override void SetupVM()
        {
            base.SetupVM();
            IPackage entity = Entity;
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();
            IPackage entity = Entity;
        }

        /// <summary>
        /// An empty guid returns null without touching the repository. Any other guid is looked up
        /// with Find.
        /// </summary>
        public override IPackage GetEntity(GuidString guid)
        {
            if(guid == GuidString.Empty)
            {
                return null;
            }
            return GetManager
                    <ICarbonManagerAdapter>()
                    .GetFeature<IDirectoryCarbonFeature>()
                    .GetContext()
                    .PackageRepository
                    .Find(guid);
        }

        public override bool RemoveRecord(EnginePackageEditVM model = null)
        {
            // IsSaving is set and pushed before the repository work, so the view sees the busy
            // state while Remove and Save run.
            IsSaving = true;
            PushUpdates();

            try 
            {
                var repo = GetManager<ICarbonManagerAdapter>()
                               .GetFeature<IDirectoryCarbonFeature>()
                               .GetContext()
                               .PackageRepository;
                // Remove only stages the deletion; nothing is committed until Save on the next
                // line.
                repo.Remove(Entity);
                repo.Save();
 
                ViewModelItemChanged
                    .Invoke(this, 
                           new VMItemChangedEventArgs { 
                                Success = true, 
                                Message = "Package removed successfully." });
               
            }
            finally 
            {
                // Runs even when Remove or Save throws, so IsSaving is always cleared and pushed;
                // the exception then propagates, and the return below is reached only on success.
                IsSaving = false; PushUpdates();
            }
            return true;
        }

        public override bool SaveRecord(EnginePackageEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();
 
            try 
            {
                var repo = GetManager<ICarbonManagerAdapter>()
                               .GetFeature<IDirectoryCarbonFeature>()
                               .GetContext()
                               .PackageRepository;

                UpdateEntity();// <-- Set the specific attributes from vm to entity
         
                // IsAdd picks the repository call: a new record is added and an existing one
                // updated. Either way nothing is persisted until Save.
                if(IsAdd)
                {
                    repo.Add(Entity);
                }
                else
                {
                    repo.Update(Entity);
                }
                repo.Save();
                     
                // Taking the guid from the entity after Save keeps the view model pointed at the
                // stored record, including one that was just added.
                _guid = Entity.Guid;
                
                ViewModelItemChanged
                    .Invoke(this, 
                           new VMItemChangedEventArgs { 
                                Success = true, 
                                Message = "Package saved successfully." });
            }
            finally 
            {
                IsSaving = false; 
                PushUpdates();
            }
            return true;
        }
    }
}   
