/*
 * View model for editing a data transform directory entry. It works like the data source editor
 * and adds two data model references, FromDataModelGuid and ToDataModelGuid, each backed by a
 * paged lookup of data models. SetupVM copies those guids from the entity, and UpdateEntity writes
 * them back. SaveRecord runs the default validator after copying the values and before checking
 * for duplicates or writing. Outcomes reach listeners through ViewModelItemChanged, and IsSaving
 * is cleared on every exit.
 */
using System;
using System.Linq;

using RazorEngine.Compilation.ImpromptuInterface;

using ElviLor.Abstractions.Types;
using ElviLor.Components.DataTransform;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Web.ViewModel.Engine.Directory.DataModel;

using static ElviLor.Utils.Binding;
using static ElviLor.Web.ViewModel.Base.Validation.DefaultViewModelValidatorExtensions;

namespace ElviLor.Web.ViewModel.Engine.Directory.DataTransform
{
    public class EngineDataTransformEditVM : BaseDirectoryComponentVM<EngineDataTransformEditVM, IDataTransform, IDataTransformComponent>
    {
        public EngineDataTransformEditVM() : base() { }
        public EngineDataTransformEditVM(string id) : base(id) { }
        public EngineDataTransformEditVM(IDataTransform entity) : base(entity) { }

        /// <summary>
        /// Guid of the data model the transform reads from; it is GuidString.Empty when there is no
        /// entity.
        /// </summary>
        public GuidString FromDataModelGuid
        {
            get => Get<GuidString>(nameof(FromDataModelGuid));
            set => Set(value, nameof(FromDataModelGuid));
        }

        /// <summary>
        /// Guid of the data model the transform writes to; it is GuidString.Empty when there is no
        /// entity.
        /// </summary>
        public GuidString ToDataModelGuid
        {
            get => Get<GuidString>(nameof(ToDataModelGuid));
            set => Set(value, nameof(ToDataModelGuid));
        }

        public EngineDataModelLookupVM FromDataModelLookupVM
        {
            get => Get<EngineDataModelLookupVM>(nameof(FromDataModelLookupVM));
            set => Set(value, nameof(FromDataModelLookupVM));
        }

        public EngineDataModelLookupVM ToDataModelLookupVM
        {
            get => Get<EngineDataModelLookupVM>(nameof(ToDataModelLookupVM));
            set => Set(value, nameof(ToDataModelLookupVM));
        }

        public override void InitVM()
        {
            base.InitVM();

            // Unlike EngineDataTransformLookupVM, these data model lookups are paged and set to
            // refresh. They are assigned before the expressions below, which refer to them.
            FromDataModelLookupVM = new EngineDataModelLookupVM() { Refresh = true, IsPaged = true };
            ToDataModelLookupVM = new EngineDataModelLookupVM() { Refresh = true, IsPaged = true };
            
            // Each Create<bool> call gets an expression comparing a guid property with the Key of
            // its matching lookup.
            Create<bool>(() => FromDataModelGuid == FromDataModelLookupVM.Key);
            Create<bool>(() => ToDataModelGuid == ToDataModelLookupVM.Key);
            
            // The default validator is registered here so that SaveRecord's TryValidate call has
            // rules to apply.
            ValidationVM.Include(this.GetDefaultValidator());

            IsLoaded = true;
        }

        /// <summary>
        /// Builds an unsaved entity named "New Data Transform". It defaults ComponentGuid to the
        /// first ComponentListVM entry when the list is non-empty.
        /// </summary>
        public override IDataTransform CreateEntity()
        {
            var entity = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataTransformRepository.Create();
            entity.Name = "New Data Transform";
            var modelList = ComponentListVM.GetItems();
            if (modelList != null && modelList.Any())
            {
                entity.ComponentGuid = modelList.FirstOrDefault().Key;
            }

            return entity;

        }

        public override void SetupVM()
        {
            base.SetupVM();
            // A null Entity leaves both guids at GuidString.Empty instead of throwing.
            FromDataModelGuid = Entity?.FromDataModelGuid ?? GuidString.Empty;
            ToDataModelGuid = Entity?.ToDataModelGuid ?? GuidString.Empty;
            ResetTracking(this);
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();
            // There is no null check here, so Entity must already be set before UpdateEntity runs.
            Entity.FromDataModelGuid = FromDataModelGuid;
            Entity.ToDataModelGuid = ToDataModelGuid;
        }

        public override IDataTransform GetEntity(GuidString guid)
        {
            // An empty guid returns null without querying DataTransformRepository.
            if (guid == GuidString.Empty)
            {
                return null;
            }
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataTransformRepository.Find(guid);
        }

        public override bool RemoveRecord(EngineDataTransformEditVM model = null)
        {
            // If Remove or Save throws, the exception passes to the caller after the finally
            // clears IsSaving, and true is not returned.
            IsSaving = true; PushUpdates();
            try
            {
                var repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataTransformRepository;
                repository.Remove(Entity);
                repository.Save();
                ViewModelItemChanged(this, new Events.VMItemChangedEventArgs() { Success = true, Message = $"Data Transform removed successfully." });

            }
            finally { IsSaving = false; PushUpdates(); }
            return true;
        }

        public override bool SaveRecord(EngineDataTransformEditVM model = null)
        {
            IsSaving = true; PushUpdates();
            try
            {
                var repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataTransformRepository;

                // UpdateEntity runs before validation so that both the validator and the
                // repository see the edited values.
                UpdateEntity();

                // A failed validation returns false with the validation result's text as the
                // message, and nothing is written.
                if (!ValidationVM.TryValidate(this, out var validation))
                {
                    ViewModelItemChanged(this, new Events.VMItemChangedEventArgs() { Success = false, Message = validation.ToString() });
                    return false;
                }

                if (IsAdd)
                {
                    // Duplicate names are checked only when adding; updates skip this check.
                    if (this.DuplicateExists(repository))
                    {
                        ViewModelItemChanged(this, new Events.VMItemChangedEventArgs() { Success = false, Message = $"Data Transform '{Name}' already exists." });
                        return false;
                    }
                    repository.Add(Entity);
                }
                else
                {
                    repository.Update(Entity);
                }
                // The entity is saved first, then its parameters are saved against it.
                repository.Save();
                repository.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());
                ResetTracking(this);

                // Keeping the entity's guid in _guid after a successful save ties the view model
                // to the stored record.
                _guid = Entity.Guid;

                ViewModelItemChanged(this, new Events.VMItemChangedEventArgs() { Success = true, Message = $"Data Transform saved successfully." });
            }
            finally { IsSaving = false; PushUpdates(); }
            return true;
        }
    }
}
