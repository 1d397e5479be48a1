/*
 * Edit view model for one remote call record. It creates a default entity for new records and
 * finds existing ones by GuidString. It adds, updates or removes them through the
 * RemoteCallRepository, taken from the directory feature's context on each use. Saving and removal
 * set IsSaving and call PushUpdates around the repository work, then raise ViewModelItemChanged
 * with the outcome. A successful save stores the entity's Guid in _guid.
 */
using System.Linq;
using ElviLor.Abstractions.Extensions;
using ElviLor.Abstractions.Types;
using ElviLor.Components;
using ElviLor.Components.RemoteCall;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.RemoteCall
{
    public class EngineRemoteCallEditVM : BaseDirectoryComponentVM<EngineRemoteCallEditVM, IRemoteCall, IRemoteCallComponent>
    {
        public EngineRemoteCallEditVM()
        {

        }
        public EngineRemoteCallEditVM(string id) : base(id)
        {

        }
        public EngineRemoteCallEditVM(IRemoteCall entity) : base(entity)
        {

        }

        public override void InitVM()
        {
            base.InitVM();

            IsLoaded = true;
        }

        /// <summary>
        /// Creates an unsaved remote call through the repository and names it "New Remote Call".
        /// ComponentGuid is set to the first component's key only when ComponentListVM returns a
        /// non-null, non-empty list.
        /// </summary>
        public override IRemoteCall CreateEntity()
        {
            var _instance = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().RemoteCallRepository.Create();

            _instance.Name = "New Remote Call";
            var _components = ComponentListVM.GetItems();
            if (_components != null && _components.Any())
            {
                // Safe to read Key here, because the Any check guarantees at least one item.
                _instance.ComponentGuid = _components.FirstOrDefault().Key;
            }

            return _instance;
        }

        public override void SetupVM()
        {
            base.SetupVM();

            var _entity = Entity;

            // Called after base.SetupVM, so tracking starts from the values setup produced.
            ResetTracking(this);
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();

            var _entity = Entity;
        }

        /// <summary>
        /// An empty GuidString short-circuits to null. Other values are passed to
        /// RemoteCallRepository.Find.
        /// </summary>
        public override IRemoteCall GetEntity(GuidString guid)
        {
            if (guid == GuidString.Empty) return null;
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().RemoteCallRepository.Find(guid);
        }

        /// <summary>
        /// Removes Entity, saves the repository immediately and raises a success event. Returns
        /// true whenever no exception is thrown.
        /// </summary>
        public override bool RemoveRecord(EngineRemoteCallEditVM model = null)
        {
            // The busy state is pushed before the repository is touched. The finally block resets
            // and pushes it on success and on exceptions alike; exceptions still propagate.
            IsSaving = true;
            PushUpdates();

            try
            {
                var repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().RemoteCallRepository;

                repository.Remove(Entity);
                repository.Save();

                ViewModelItemChanged(this, new Events.VMItemChangedEventArgs
                {
                    Success = true,
                    Message = "Remote Call removed successfully."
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
        /// Order matters here. First the view model values are copied into Entity. Then the entity
        /// is added if new or updated if not, the repository is saved, parameters are written,
        /// tracking is reset and the Guid is kept. Returns false only for a duplicate new record.
        /// </summary>
        public override bool SaveRecord(EngineRemoteCallEditVM model = null)
        {
            IsSaving = true;

            PushUpdates();

            try
            {
                var _repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().RemoteCallRepository;

                // Runs before the duplicate check so that check, and Add or Update, use the edited
                // values.
                UpdateEntity();

                if (IsAdd)
                {
                    // Existing records skip this check. On a duplicate, nothing is added or saved,
                    // and finally still clears IsSaving.
                    if (this.DuplicateExists(_repository))
                    {
                        ViewModelItemChanged(this, new Events.VMItemChangedEventArgs
                        {
                            Success = false,
                            Message = $"RemoteCall '{Name}' already exists."
                        });

                        return false;
                    }
                    _repository.Add(Entity);
                }
                else
                {
                    _repository.Update(Entity);
                }

                _repository.Save();

                // Runs after Save, so parameters are stored only once the entity save has not
                // thrown.
                _repository.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

                ResetTracking(this);

                // Only reached on success, so _guid ends up holding the Guid of the entity just
                // saved.
                _guid = Entity.Guid;

                ViewModelItemChanged(this, new Events.VMItemChangedEventArgs
                {
                    Success = true,
                    Message = "Remote Call saved successfully."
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
