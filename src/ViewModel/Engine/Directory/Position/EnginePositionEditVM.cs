/*
 * Edits one position record in the directory through the position repository on the directory
 * feature's context. A new entity comes from Create, and an existing one from Find by guid. Saving
 * copies view-model values onto the entity, adds or updates it by IsAdd, commits, calls
 * ResetTracking, records the entity guid, and raises ViewModelItemChanged. Removing stages a
 * Remove and commits it. Both operations hold IsSaving true around the work and push updates
 * before and after.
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
namespace ElviLor.Web.ViewModel.Engine.Directory.Position
{
    public class EnginePositionEditVM : BaseDirectoryVM<EnginePositionEditVM, IPosition>
    {
        public EnginePositionEditVM()
        {
            
        }
        public EnginePositionEditVM(string id) : base(id)
        {
           
        }
        public EnginePositionEditVM(IPosition entity) : base(entity)
        {
        
        }

        public override void InitVM()
        {
            base.InitVM();

            IsLoaded = true;
        }
        public override IPosition CreateEntity()
        { 
            return 
                 GetManager<ICarbonManagerAdapter>()
                    .GetFeature<IDirectoryCarbonFeature>()
                    .GetContext()
                    .PositionRepository
                    .Create(); 
        }

        public override void SetupVM()
        {
            base.SetupVM();
            IPosition entity = Entity;
            // ResetTracking runs after the base setup has filled the view model, so it sees the
            // loaded values.
            ResetTracking(this);
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();
            IPosition entity = Entity;
        }

        public override IPosition GetEntity(GuidString guid)
        {
            // An empty guid returns null and skips the repository lookup.
            if(guid == GuidString.Empty)
            {
                return null;
            }
            return GetManager
                    <ICarbonManagerAdapter>()
                    .GetFeature<IDirectoryCarbonFeature>()
                    .GetContext()
                    .PositionRepository
                    .Find(guid);
        }

        public override bool RemoveRecord(EnginePositionEditVM model = null)
        {
            // The busy flag is pushed before the repository calls so the view reflects it while
            // they run.
            IsSaving = true;
            PushUpdates();

            try 
            {
                var repo = GetManager<ICarbonManagerAdapter>()
                               .GetFeature<IDirectoryCarbonFeature>()
                               .GetContext()
                               .PositionRepository;
                // Staged only; Save on the next line commits the deletion.
                repo.Remove(Entity);
                repo.Save();
 
                ViewModelItemChanged
                    .Invoke(this, 
                           new VMItemChangedEventArgs { 
                                Success = true, 
                                Message = "Position removed successfully." });
               
            }
            finally 
            {
                // Runs on success and on exception alike, so IsSaving never stays true; an
                // exception still propagates past the return.
                IsSaving = false; PushUpdates();
            }
            return true;
        }

        public override bool SaveRecord(EnginePositionEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();
 
            try 
            {
                var repo = GetManager<ICarbonManagerAdapter>()
                               .GetFeature<IDirectoryCarbonFeature>()
                               .GetContext()
                               .PositionRepository;

                UpdateEntity();// <-- Set the specific attributes from vm to entity
         
                // IsAdd selects Add for a new position and Update for an existing one; nothing is
                // persisted until Save.
                if(IsAdd)
                {
                    repo.Add(Entity);
                }
                else
                {
                    repo.Update(Entity);
                }
                repo.Save();
                     
                // ResetTracking is called only after Save succeeds, so a failed save skips it.
                ResetTracking(this);  
                // The entity's guid is taken after commit, so a newly added position is tracked by
                // its stored identity.
                _guid = Entity.Guid;
                
                ViewModelItemChanged
                    .Invoke(this, 
                           new VMItemChangedEventArgs { 
                                Success = true, 
                                Message = "Position saved successfully." });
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
