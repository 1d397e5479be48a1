/*
 * Edits a single data hub record in the directory store, building on the shared directory
 * component base. Every repository access goes through the same chain: manager, directory feature,
 * context, then DataHubRepository. New records come from CreateEntity and existing ones from
 * GetEntity by guid. SetupVM and UpdateEntity defer to the base and only touch the Entity
 * property. SaveRecord copies view-model values into the entity, adds or updates it, saves, writes
 * parameters and resets change tracking, while RemoveRecord deletes and saves. Both set IsSaving
 * around the work and report through ViewModelItemChanged.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

using Autofac;

using ElviLor.Abstractions.IServices;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Components.DataHub;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Utils.Extensions;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.DataHub
{
    public class EngineDataHubEditVM : BaseDirectoryComponentVM<EngineDataHubEditVM, IDataHub, IDataHubComponent>
    {        
        public EngineDataHubEditVM()
        {
        }

        public EngineDataHubEditVM(string id)
            : base(id)
        {
        }

        public EngineDataHubEditVM(IDataHub entity)
            : base(entity)
        {
        }

        /// <summary>
        /// Base initialization runs first, and IsLoaded is set only after it has finished.
        /// </summary>
        public override void InitVM()
        {
            base.InitVM();

            IsLoaded = true;
        }

        public override IDataHub CreateEntity()
        {
            IDataHub entity = 
                BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataHubRepository.Create();

            entity.Name = "New DataHub";

            //Set ComponetGuid
            IEnumerable<ListItemModel<GuidString,string>> components = ComponentListVM.GetItems();
            // The first item of the component lookup becomes the default component. With a null or
            // empty list, ComponentGuid keeps whatever Create gave it.
            if( components != null && components.Any() )
            {
                entity.ComponentGuid = components.FirstOrDefault().Key;
            }

            return entity;
        }

        public override void SetupVM()
        {
            base.SetupVM();

            // The value is discarded; only the effects of evaluating the Entity getter matter
            // here.
            _ = Entity;

            // Clearing tracking after setup makes the loaded values the baseline, so they do not
            // count as user edits.
            ResetTracking(this);
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();

            _ = Entity;
        }

        public override IDataHub GetEntity( GuidString guid )
        {
            // An empty guid means there is no stored record, so no repository lookup is made and
            // null is returned.
            if( guid == GuidString.Empty )
            {
                return null;
            }

            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataHubRepository.Find( guid );
        }

        #region EditableVM
        /// <summary>
        /// IsSaving is always cleared in the finally. Exceptions go on to the caller without
        /// raising an event.
        /// </summary>
        public override bool RemoveRecord(EngineDataHubEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                IDataHubRepository dataHubRepo =
                    BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataHubRepository;

                dataHubRepo.Remove(Entity);

                dataHubRepo.Save();

                ViewModelItemChanged.Invoke(this,
                    new Events.VMItemChangedEventArgs()
                    {
                        Success = true,
                        Message = "Data Hub removed successfully."
                    });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }
            return true;
        }

        public override bool SaveRecord( EngineDataHubEditVM model = null )
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                IDataHubRepository dataHubRepo =
                    BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataHubRepository;

                // Copies the edited values into Entity before it is added or updated, so the
                // repository receives the current input.
                UpdateEntity();

                if( IsAdd )
                {
                    // Only new records are checked for duplicates. On a hit, the failure event
                    // fires and false is returned before anything is written, and the finally
                    // still clears IsSaving.
                    if( this.DuplicateExists<IDataHub>( dataHubRepo ) )
                    {
                        ViewModelItemChanged.Invoke( this, new Events.VMItemChangedEventArgs() { Success = false, Message = $"DataHub '{Name}' already exists." } );
                        return false;
                    }

                    dataHubRepo.Add( Entity );
                }
                else
                {
                    dataHubRepo.Update( Entity );
                }

                // Save runs before SaveParameters, so the parameters are written for an entity the
                // repository has already stored.
                dataHubRepo.Save();

                //Save any parameters
                dataHubRepo.SaveParameters( Entity, ParameterDefinitions, ConvertParameters() );

                ResetTracking( this );

                // Keeps the entity's guid so the view model refers to the stored record, including
                // one that was just added.
                _guid = Entity.Guid;

                ViewModelItemChanged.Invoke( this, new Events.VMItemChangedEventArgs() { Success = true, Message = "Data Hub saved successfully." } );
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }
            return true;
        }
        #endregion EditableVM
    }
}
