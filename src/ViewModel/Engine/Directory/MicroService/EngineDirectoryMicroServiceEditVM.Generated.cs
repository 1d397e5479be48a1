/*
 * Edits a single MicroService directory record through the MicroServiceRepository of the directory
 * feature's context. New entities get defaults, existing ones are loaded by guid, and adds,
 * updates and removals are written back, with each outcome reported through ViewModelItemChanged.
 * SaveRecord copies form values into Entity, rejects a duplicate on add, persists the entity, then
 * stores its parameters and resets change tracking. Save and remove both raise IsSaving and push
 * updates around the repository work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Enums;
using ElviLor.Features.Directory;
using ElviLor.Utils;
using ElviLor.Logging;
using ElviLor.Utils.Identity;
using ElviLor.Web.Events;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.RDE.Web;
using ElviLor.Components;
using ElviLor.Components.MachineIndexComponent;
using ElviLor.Components.DataSchemaPropertyDefinitionComponent;
using ElviLor.Data.Guids;
using ElviLor.Data.XDE.Entities;
using ElviLor.Web;
using Requests= ElviLor.Versioning.Requests;
using ElviLor.Abstractions.Models;
using ElviLor.Data.Entities.Common.Taxonomies;
using ElviLor.Data.Identity.Entities;
using ElviLor.Abstractions.Services;
using Maintainer = ElviLor.Data.Identity.Entities.Maintainer;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Components.DataSchemaParserComponent;
using ElviLor.Components.MicroService;

namespace ElviLor.Web.ViewModel.Engine.Directory.MicroService
{
    public partial class EngineMicroServiceEditVM: BaseDirectoryComponentVM<EngineMicroServiceEditVM, IMicroService, IMicroServiceComponent>
    {

        #region Constructors

        public EngineMicroServiceEditVM(): base()
        {
        }
        
        public EngineMicroServiceEditVM(string id): base(id)
        {
        }
        
        public EngineMicroServiceEditVM(IMicroService entity): base(entity)
        {
        }
        
		#endregion
		
		#region Initializers

        public override void InitVM()
        {
            base.InitVM();
            IsLoaded = true;
        }

		#endregion
		
		#region Entity Controls
		
        public override IMicroService CreateEntity()
        {
            // The repository creates the entity, which then gets a placeholder name. If the
            // component drop-down has items, the key of its first item becomes ComponentGuid; with
            // no items, ComponentGuid keeps whatever value Create gave it.
            var entity = GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().MicroServiceRepository.Create();
            
            entity.Name = "New MicroService";
            
            var dropItems = ComponentListVM.GetItems();
            
            if (dropItems != null && dropItems.Any())
            {
            	entity.ComponentGuid = dropItems.FirstOrDefault().Key;
            }
            
            return entity; 
        }
        
        public override void SetupVM()
        {
            base.SetupVM();
            var entity = Entity;
            
            // Resetting tracking after base setup makes the loaded values the baseline, so the
            // form starts with no pending changes.
            ResetTracking(model: this);
        }
		
		public override void UpdateEntity()
		{
			base.UpdateEntity();
			var entity = Entity;
		}

        public override IMicroService GetEntity(GuidString guid)
        {
            // An empty guid returns null without querying the repository.
            if (guid == GuidString.Empty)
            return null;
            return GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().MicroServiceRepository.Find(guid);
        }
        
        #endregion // Entity Controls        
		
		#region Event Handlers
		
        public override bool RemoveRecord(EngineMicroServiceEditVM model = null)
        {
            // the method only tracks saving for those objects that
            // do not override the save record object
            IsSaving = true;
            // Pushing updates right after setting IsSaving lets bound views show the busy state
            // before the repository call runs.
            PushUpdates();
                  
            try {
                var context = GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().MicroServiceRepository;
                
                context.Remove(Entity);
                context.Save();
                
                ViewModelItemChanged(this, new VMItemChangedEventArgs() {Success = true, Message = "MicroService removed successfully."});
            } finally {
            	// The finally block clears IsSaving even when Remove or Save throws; the exception
            	// still propagates and no failure message is raised.
            	IsSaving = false;
                PushUpdates();
            }
            return true;
        }
        
        
        public override bool SaveRecord(EngineMicroServiceEditVM model = null)
        {
            // the method only tracks saving for those objects that
            // do not override the save record object
            IsSaving = true;
            PushUpdates();
                          
            try {
                var context = GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().MicroServiceRepository;
                // UpdateEntity must run first so that Entity carries the edited values before it
                // is added or updated.
                UpdateEntity();
                
                if (IsAdd) {
                    // The duplicate check runs only for new records. Returning false here still
                    // passes through the finally block, so IsSaving is cleared.
                    if(this.DuplicateExists(context)) {
                        ViewModelItemChanged(this, new VMItemChangedEventArgs() {Success = false, Message = $"MicroService '{Name}' already exists."});
                        return false;
                    }
                    context.Add(Entity);
                } else {
                    context.Update(Entity);
                }
                context.Save();
                
                // Parameters are stored only after context.Save has persisted the entity. They are
                // built from ParameterDefinitions and the converted values.
                context.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());
                
                // Resetting tracking here makes the saved values the new baseline.
                ResetTracking(model: this);
                
                // Copying the entity's guid into _guid keeps the view model pointed at the stored
                // record, which matters after an add.
                _guid = Entity.Guid;
                
                ViewModelItemChanged(this, new VMItemChangedEventArgs() {Success = true, Message = "MicroService saved successfully."});
            } finally {
            	IsSaving = false;
                PushUpdates();
            }
            return true;
        }
        
        #endregion
    }
}
