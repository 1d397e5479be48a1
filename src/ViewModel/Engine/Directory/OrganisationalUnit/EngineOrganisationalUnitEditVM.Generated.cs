/*
 * Edits one organisational unit record through the OrganisationalUnitRepository of the directory
 * feature's context. New entities come straight from the repository's Create, existing ones are
 * found by guid, and saves and removals are written back and reported through
 * ViewModelItemChanged. SaveRecord copies form values into Entity with UpdateEntity, then adds or
 * updates depending on IsAdd before saving. Both save and remove set IsSaving and push updates
 * before the repository work, and clear the flag in a finally block.
 */
using System;
using System.Collections.Generic;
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

namespace ElviLor.Web.ViewModel.Engine.Directory.OrganisationalUnit
{
    public partial class EngineOrganisationalUnitEditVM: BaseNamedDirectoryVM<EngineOrganisationalUnitEditVM, IOrganisationalUnit>
    {

        #region Constructors

        public EngineOrganisationalUnitEditVM(): base()
        {
        }
        
        public EngineOrganisationalUnitEditVM(string id): base(id)
        {
        }
        
        public EngineOrganisationalUnitEditVM(IOrganisationalUnit entity): base(entity)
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
		
        public override IOrganisationalUnit CreateEntity()
        {
            // No defaults are applied here, so the new entity carries only what the repository's
            // Create sets.
            return GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().OrganisationalUnitRepository.Create();
        }
        
        public override void SetupVM()
        {
            base.SetupVM();
            var entity = Entity;
        }
		
		public override void UpdateEntity()
		{
			base.UpdateEntity();
			var entity = Entity;
		}

        public override IOrganisationalUnit GetEntity(GuidString guid)
        {
            // An empty guid yields null without touching the repository.
            if (guid == GuidString.Empty)
            return null;
            return GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().OrganisationalUnitRepository.Find(guid);
        }
        
        #endregion // Entity Controls        
		
		#region Event Handlers
		
        public override bool RemoveRecord(EngineOrganisationalUnitEditVM model = null)
        {
            // the method only tracks saving for those objects that
            // do not override the save record object
            IsSaving = true;
            // The push right after setting IsSaving lets bound views reflect the busy state before
            // the remove starts.
            PushUpdates();
                  
            try {
                var context = GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().OrganisationalUnitRepository;
                
                context.Remove(Entity);
                context.Save();
                
                ViewModelItemChanged(this, new VMItemChangedEventArgs() {Success = true, Message = "Organisational Unit removed successfully."});
            } finally {
            	// The finally block clears IsSaving and pushes again whether the remove succeeds
            	// or throws; on a throw the exception propagates and no message is raised.
            	IsSaving = false;
                PushUpdates();
            }
            return true;
        }
        
        
        public override bool SaveRecord(EngineOrganisationalUnitEditVM model = null)
        {
            // the method only tracks saving for those objects that
            // do not override the save record object
            IsSaving = true;
            PushUpdates();
                          
            try {
                var context = GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().OrganisationalUnitRepository;
                // Form values must be copied into Entity before Add or Update, or the stored
                // record would keep its old values.
                UpdateEntity();
                
                // IsAdd picks Add for a new record and Update for an existing one; both are
                // committed by the single Save that follows.
                if (IsAdd) {
                    context.Add(Entity);
                } else {
                    context.Update(Entity);
                }
                context.Save();
                
                // After an add, _guid takes the stored entity's guid, so the view model refers to
                // the saved record from then on.
                _guid = Entity.Guid;
                
                ViewModelItemChanged(this, new VMItemChangedEventArgs() {Success = true, Message = "Organisational Unit saved successfully."});
            } finally {
            	IsSaving = false;
                PushUpdates();
            }
            return true;
        }
        
        #endregion
    }
}
