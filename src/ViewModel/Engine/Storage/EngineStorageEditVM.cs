/*
 * Edits a single storage record, always reaching the data through the directory feature's
 * StorageRepository, which is fetched fresh from the manager on each call. CreateEntity and
 * GetEntity supply the entity for the add and edit cases. SaveRecord copies the edited values onto
 * the entity, then adds or updates it, persists it, stores its parameters and reports the outcome
 * through ViewModelItemChanged. RemoveRecord deletes and persists in the same way. Both wrap the
 * repository work in an IsSaving flag that is pushed to the view before and after.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Extensions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Components.Storage;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Models;
using ElviLor.Web.Models;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Storage
{
    public class EngineStorageEditVM : BaseDirectoryComponentVM<EngineStorageEditVM, IStorage, IStorageComponent>
    {
        public EngineStorageEditVM() : base() { }

        public EngineStorageEditVM(IStorage entity) : base(entity) { }

        public override void InitVM()
        {
            base.InitVM();
            this.IsLoaded = true;

        }
        public override IStorage CreateEntity()
        {
            // The repository only builds the entity here; nothing is stored until SaveRecord adds
            // it and calls Save.
            var entity = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                .GetFeature<IDirectoryCarbonFeature>().GetContext().StorageRepository.Create();
            entity.Name = "New Storage";
            var components = ComponentListVM.GetItems();

            // When the component list is null or empty, ComponentGuid keeps whatever value Create
            // gave it; otherwise the first listed item's Key becomes the default.
            if (components is { } items && items.Any())
                entity.ComponentGuid = items.FirstOrDefault().Key;

            return entity;
        }

        public override void SetupVM()
        {
            base.SetupVM();
            var entity = this.Entity;
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();
            var entity = this.Entity;
        }

        public override IStorage GetEntity(GuidString guid)
        {
            // An empty guid returns null at once, without querying the repository.
            if (guid == GuidString.Empty) return null;

            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().StorageRepository.Find(guid);
        }

        public override bool RemoveRecord(EngineStorageEditVM model = null)
        {

            // Busy state is pushed before touching the repository, and the finally block clears it
            // even if Remove or Save throws; the exception then propagates and true is not
            // returned.
            this.IsSaving = true;
            this.PushUpdates();

            try
            {
                var repository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IDirectoryCarbonFeature>().GetContext().StorageRepository;

                repository.Remove(Entity);
                repository.Save();
                this.ViewModelItemChanged.Invoke(this, new Events.VMItemChangedEventArgs()
                {
                    Success = true,
                    Message = "Storage removed successfully."

                });
            }
            finally
            {
                this.IsSaving = false;
                this.PushUpdates();
            }

            return true;

        }

        public override bool SaveRecord(EngineStorageEditVM model = null)
        {
            this.IsSaving = true;
            this.PushUpdates();

            try
            {

                var repository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IDirectoryCarbonFeature>().GetContext().StorageRepository;

                // This must run before the duplicate check and before Add or Update, so that
                // Entity and Name hold the edited values.
                UpdateEntity();

                if (IsAdd)
                {
                    // Only new records are checked for duplicates. On a duplicate, nothing is
                    // added or saved, false is returned, and the finally block still clears
                    // IsSaving.
                    if (this.DuplicateExists(repository))
                    {
                        ViewModelItemChanged.Invoke(this, new Events.VMItemChangedEventArgs()
                        {
                            Success = false,
                            Message = $"Storage '{this.Name}' already exists."
                        });

                        return false;
                    }

                    repository.Add(Entity);
                }
                else
                {
                    repository.Update(Entity);
                }

                // The entity is persisted first, and its parameters are then saved against that
                // stored entity.
                repository.Save();

                repository.SaveParameters(Entity, ParameterDefinitions, this.ConvertParameters());

                // Keeps the persisted entity's Guid, so a newly added record is tracked by its
                // saved id from now on.
                _guid = Entity.Guid;

                ViewModelItemChanged.Invoke(this, new Events.VMItemChangedEventArgs()
                {
                    Success = true,
                    Message = $"Storage saved successfully."

                });
            }
            finally
            {
                this.IsSaving = false;
                this.PushUpdates();
            }
            return true;
        }


    }




}
