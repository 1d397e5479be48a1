/*
 * Edit view model for one queue record. CreateEntity builds a default entity for new records, and
 * GetEntity loads an existing one by GuidString. SaveRecord and RemoveRecord write through the
 * QueueRepository, which is fetched from the directory feature's context each time it is needed.
 * Both methods wrap their work in IsSaving plus PushUpdates and report the result through
 * ViewModelItemChanged. A successful save also keeps the entity's Guid in _guid.
 */
using System.Linq;
using ElviLor.Abstractions.Extensions;
using ElviLor.Abstractions.Types;
using ElviLor.Components;
using ElviLor.Components.Queue;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.Queue
{
    public class EngineQueueEditVM : BaseDirectoryComponentVM<EngineQueueEditVM, IQueue, IQueueComponent>
    {
        public EngineQueueEditVM()
        {

        }
        public EngineQueueEditVM(string id) : base(id)
        {

        }
        public EngineQueueEditVM(IQueue entity) : base(entity)
        {

        }

        public override void InitVM()
        {
            base.InitVM();

            IsLoaded = true;
        }

        /// <summary>
        /// Builds an unsaved queue from the repository's Create and names it "New Queue". When the
        /// component list has items, it preselects the first item's key as ComponentGuid. With a
        /// null or empty list, ComponentGuid stays as Create left it.
        /// </summary>
        public override IQueue CreateEntity()
        {
            var _instance = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().QueueRepository.Create();

            _instance.Name = "New Queue";
            var _components = ComponentListVM.GetItems();
            if (_components != null && _components.Any())
            {
                // The Any check above means this reads the Key of the first listed component, not
                // a default.
                _instance.ComponentGuid = _components.FirstOrDefault().Key;
            }

            return _instance;
        }

        public override void SetupVM()
        {
            base.SetupVM();

            var _entity = Entity;

            // ResetTracking runs last, after base setup has filled the view model.
            ResetTracking(this);
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();

            var _entity = Entity;
        }

        /// <summary>
        /// Returns null for GuidString.Empty without calling the repository. Any other value goes
        /// to QueueRepository.Find, and its result is returned unchanged.
        /// </summary>
        public override IQueue GetEntity(GuidString guid)
        {
            if (guid == GuidString.Empty) return null;
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().QueueRepository.Find(guid);
        }

        /// <summary>
        /// Removes the current Entity and saves the repository at once, then raises a success
        /// event. Returns true whenever no exception escapes.
        /// </summary>
        public override bool RemoveRecord(EngineQueueEditVM model = null)
        {
            // IsSaving is set and pushed before any repository work. The finally block clears and
            // pushes it again even if Remove or Save throws. In that case the exception propagates
            // and no event is raised.
            IsSaving = true;
            PushUpdates();

            try
            {
                var repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().QueueRepository;

                repository.Remove(Entity);
                repository.Save();

                ViewModelItemChanged(this, new Events.VMItemChangedEventArgs
                {
                    Success = true,
                    Message = "Queue removed successfully."
                });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            return true;
        }

        /// <summary>
        /// Copies the view model into Entity, then adds it if new or updates it if existing. It
        /// then saves, writes parameters, resets tracking and keeps the Guid. Returns false only
        /// when a new queue is a duplicate; exceptions propagate after the finally block.
        /// </summary>
        public override bool SaveRecord(EngineQueueEditVM model = null)
        {
            IsSaving = true;

            PushUpdates();

            try
            {
                var _repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().QueueRepository;

                // UpdateEntity must run first so the duplicate check, Add and Update all see the
                // edited values.
                UpdateEntity();

                if (IsAdd)
                {
                    // Only additions are checked. The early return skips Add and Save, but the
                    // finally block still clears IsSaving.
                    if (this.DuplicateExists(_repository))
                    {
                        ViewModelItemChanged(this, new Events.VMItemChangedEventArgs
                        {
                            Success = false,
                            Message = $"Queue '{Name}' already exists."
                        });

                        return false;
                    }
                    _repository.Add(Entity);
                }
                else
                {
                    _repository.Update(Entity);
                }

                // Save runs before SaveParameters, so parameters are written only after the entity
                // itself has been saved.
                _repository.Save();

                _repository.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

                ResetTracking(this);

                // Reached only after Add or Update and Save succeeded, so _guid holds the stored
                // entity's Guid.
                _guid = Entity.Guid;

                ViewModelItemChanged(this, new Events.VMItemChangedEventArgs
                {
                    Success = true,
                    Message = "Queue saved successfully."
                });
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
