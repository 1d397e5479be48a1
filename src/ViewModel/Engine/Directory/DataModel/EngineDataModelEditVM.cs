/*
 * Edits one data model record in the directory store, extending the shared directory component
 * base with read-only, character set and collation fields. The repository is reached each time
 * through the manager, directory feature, context and DataModelRepository. SetupVM copies those
 * three fields from Entity into tracked properties, and UpdateEntity copies them back; SaveRecord
 * calls UpdateEntity before it adds or updates, saves and writes parameters. InitVM builds the
 * character set lookup that CharacterSet is bound to. Saves and removals set IsSaving around the
 * work and report their results through ViewModelItemChanged.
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
using ElviLor.Components.DataModel;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Utils;
using ElviLor.Utils.Extensions;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Web.ViewModel.Base.Lookup;

namespace ElviLor.Web.ViewModel.Engine.Directory.DataModel
{
    public class EngineDataModelEditVM : BaseDirectoryComponentVM<EngineDataModelEditVM, IDataModel, IDataModelComponent>
    {        
        public EngineDataModelEditVM()
        {
        }

        public EngineDataModelEditVM(string id)
            : base(id)
        {
        }

        public EngineDataModelEditVM(IDataModel entity)
            : base(entity)
        {
        }

        /// <summary>
        /// Kept in the base Get and Set store; SetupVM fills it from the entity and UpdateEntity
        /// writes it back.
        /// </summary>
        public bool IsReadOnly
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Holds the selected character set; InitVM ties it to CharacterSetListVM.Key.
        /// </summary>
        public string CharacterSet
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Character set lookup, created in InitVM with Refresh on and paging off.
        /// </summary>
        public CharacterSetLookupVM CharacterSetListVM
        {
            get => Get<CharacterSetLookupVM>();
            set => Set(value);
        }

        public string Collation
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Neither SetupVM nor UpdateEntity reads or writes this property, so its value does not
        /// reach the entity through this class.
        /// </summary>
        public GuidString? GraphGuid
        {
            get => Get<GuidString>();
            set => Set(value);
        }

        public override void InitVM()
        {
            base.InitVM();

            // The lookup must exist before the binding below refers to its Key.
            CharacterSetListVM = new CharacterSetLookupVM();
            CharacterSetListVM.Refresh = true;
            CharacterSetListVM.IsPaged = false;
            
            // Binding expression that ties CharacterSet to the lookup's selected Key.
            Binding.Create(() => CharacterSet == CharacterSetListVM.Key);

            IsLoaded = true;
        }

        public override IDataModel CreateEntity()
        {
            IDataModel entity = 
                BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataModelRepository.Create();

            entity.Name = "New Data Model";
            // New models default to the utf-8 character set before any user choice is made.
            entity.CharacterSet = "utf-8";

            //Set ComponetGuid
            IEnumerable<ListItemModel<GuidString,string>> components = ComponentListVM.GetItems();
            // The first component in the lookup becomes the default. With a null or empty list,
            // ComponentGuid keeps whatever Create set.
            if( components != null && components.Any() )
            {
                entity.ComponentGuid = components.FirstOrDefault().Key;
            }

            return entity;
        }

        public override void SetupVM()
        {
            base.SetupVM();

            // Entity is read once into a local. With no entity, the three fields are reset so
            // values from a previous record do not remain.
            IDataModel entity = Entity;
            if( entity != null )
            {
                IsReadOnly = entity.IsReadOnly;
                CharacterSet = entity.CharacterSet;
                Collation = entity.Collation;
            }
            else
            {
                IsReadOnly = false;
                CharacterSet = null;
                Collation = null;
            }

            //Set ComponentGuid
            if (ComponentGuid.IsEmpty)
            {
                ComponentGuid =
                    GuidString.Parse("108f7b4e-1b5c-4099-817e-5cd239aff417");
            }

            ResetTracking(this);
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();

            IDataModel entity = Entity;
            // With no entity, the edited values are not copied anywhere.
            if( entity != null )
            {
                entity.IsReadOnly = IsReadOnly;
                entity.CharacterSet = CharacterSet;
                entity.Collation = Collation;
            }
        }

        public override IDataModel GetEntity( GuidString guid )
        {
            // An empty guid skips the repository lookup and yields null, which SetupVM handles by
            // clearing its fields.
            if( guid == GuidString.Empty )
            {
                return null;
            }

            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataModelRepository.Find( guid );
        }

        #region EditableVM
        /// <summary>
        /// Sets IsSaving and pushes it to the view before deleting. The finally clears the flag and
        /// pushes again even if Remove or Save throws, so such exceptions reach the caller with no
        /// event raised.
        /// </summary>
        public override bool RemoveRecord(EngineDataModelEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                IDataModelRepository dataModelRepo =
                    BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataModelRepository;

                dataModelRepo.Remove(Entity);

                dataModelRepo.Save();

                ViewModelItemChanged.Invoke(this,
                    new Events.VMItemChangedEventArgs()
                    {
                        Success = true,
                        Message = "Data Model removed successfully."
                    });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }
            return true;
        }

        public override bool SaveRecord( EngineDataModelEditVM model = null )
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                IDataModelRepository dataModelRepo =
                    BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataModelRepository;

                UpdateEntity();

                if( IsAdd )
                {
                    // Only new records are checked for duplicates. A hit raises a failure event
                    // and returns false with nothing written, while the finally still clears
                    // IsSaving.
                    if( this.DuplicateExists<IDataModel>( dataModelRepo ) )
                    {
                        ViewModelItemChanged.Invoke( this, new Events.VMItemChangedEventArgs() { Success = false, Message = $"DataModel '{Name}' already exists." } );
                        return false;
                    }

                    dataModelRepo.Add( Entity );
                }
                else
                {
                    dataModelRepo.Update( Entity );
                }

                // The entity is saved before its parameters are written from ParameterDefinitions
                // and the converted values.
                dataModelRepo.Save();

                //Save any parameters
                dataModelRepo.SaveParameters( Entity, ParameterDefinitions, ConvertParameters() );

                // Resetting after a successful save makes the stored values the new baseline for
                // change tracking.
                ResetTracking( this );

                // Stores the guid so the view model refers to the saved record, which matters
                // after an add.
                _guid = Entity.Guid;

                ViewModelItemChanged.Invoke( this, new Events.VMItemChangedEventArgs() { Success = true, Message = "Data Model saved successfully." } );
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
