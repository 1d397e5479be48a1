/*
 * Edits one person record in the directory through the person repository on the directory
 * feature's context. A blank entity comes from Create, and an existing one from Find by guid.
 * Saving runs UpdateEntity, then Add or Update depending on IsAdd, then Save, and finally raises
 * ViewModelItemChanged. Removing stages a Remove and commits it with Save. Both operations hold
 * IsSaving true and push updates around the work.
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
namespace ElviLor.Web.ViewModel.Engine.Directory.Person
{
    public class EnginePersonEditVM : BaseDirectoryVM<EnginePersonEditVM, IPerson>
    {
        public EnginePersonEditVM()
        {
            
        }
        public EnginePersonEditVM(string id) : base(id)
        {
           
        }
        public EnginePersonEditVM(IPerson entity) : base(entity)
        {
        
        }

        public override void InitVM()
        {
            base.InitVM();

            IsLoaded = true;
        }
        public override IPerson CreateEntity()
        { 
            return 
                 GetManager<ICarbonManagerAdapter>()
                    .GetFeature<IDirectoryCarbonFeature>()
                    .GetContext()
                    .PersonRepository
                    .Create(); 
        }

        public override void SetupVM()
        {
            base.SetupVM();
            IPerson entity = Entity;
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();
            IPerson entity = Entity;
        }

        public override IPerson GetEntity(GuidString guid)
        {
            // The empty guid means there is no record to load, so null is returned without a
            // repository call.
            if(guid == GuidString.Empty)
            {
                return null;
            }
            return GetManager
                    <ICarbonManagerAdapter>()
                    .GetFeature<IDirectoryCarbonFeature>()
                    .GetContext()
                    .PersonRepository
                    .Find(guid);
        }

        public override bool RemoveRecord(EnginePersonEditVM model = null)
        {
            // Publishing IsSaving before the work lets the view show the busy state during the
            // repository calls.
            IsSaving = true;
            PushUpdates();

            try 
            {
                var repo = GetManager<ICarbonManagerAdapter>()
                               .GetFeature<IDirectoryCarbonFeature>()
                               .GetContext()
                               .PersonRepository;
                // The deletion takes effect only when Save commits it on the following line.
                repo.Remove(Entity);
                repo.Save();
 
                ViewModelItemChanged
                    .Invoke(this, 
                           new VMItemChangedEventArgs { 
                                Success = true, 
                                Message = "Person removed successfully." });
               
            }
            finally 
            {
                // Clears IsSaving even if the repository throws; the exception still propagates,
                // so true is returned only after a successful commit.
                IsSaving = false; PushUpdates();
            }
            return true;
        }

        public override bool SaveRecord(EnginePersonEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();
 
            try 
            {
                var repo = GetManager<ICarbonManagerAdapter>()
                               .GetFeature<IDirectoryCarbonFeature>()
                               .GetContext()
                               .PersonRepository;

                UpdateEntity();// <-- Set the specific attributes from vm to entity
         
                // A new record is added and an existing one updated; Save then commits whichever
                // was staged.
                if(IsAdd)
                {
                    repo.Add(Entity);
                }
                else
                {
                    repo.Update(Entity);
                }
                repo.Save();
                     
                // The stored entity's guid is copied into _guid after commit, so a freshly added
                // person is tracked by its saved identity.
                _guid = Entity.Guid;
                
                ViewModelItemChanged
                    .Invoke(this, 
                           new VMItemChangedEventArgs { 
                                Success = true, 
                                Message = "Person saved successfully." });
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
