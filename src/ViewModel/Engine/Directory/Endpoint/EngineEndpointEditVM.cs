using ElviLor.Abstractions.Types;
using ElviLor.Components.Document;
using ElviLor.Components.Endpoint;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Documents;
using ElviLor.Extensions;
using ElviLor.Features.Directory;
using ElviLor.Web.Enums;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base.Directory;
using System.Linq.Expressions;

namespace ElviLor.Web.ViewModel.Engine.Directory.Endpoint
{
    /// <summary>
    /// ViewModel that represents an Endpoint edit ViewModel in the engine
    /// </summary>
    public class EngineEndpointEditVM : BaseDirectoryComponentVM<EngineEndpointEditVM, IEndpoint, IEndpointComponent>
    {
        #region Constructor(s)

        /// <summary>
        /// Default constructor.
        /// </summary>
        public EngineEndpointEditVM() : base() { }

        /// <summary>
        /// Constructor that takes an id.
        /// </summary>
        /// <param name="id">Unique ID of the entity.</param>
        public EngineEndpointEditVM(string id) : base(id) { }

        /// <summary>
        /// Constructor that takes an entity.
        /// </summary>
        /// <param name="entity">Endpoint entity to work with.</param>
        public EngineEndpointEditVM(IEndpoint entity) : base(entity) { }

        #endregion Constructor(s)

        #region BaseVM Members

        /// <summary>
        /// Initializes the VM and marks it as loaded.
        /// </summary>
        public override void InitVM()
        {
            base.InitVM();

            IsLoaded = true;
        }

        #endregion BaseVM Members

        #region IDomainVM<EngineEndpointEditVM,IEndpoint> Members

        /// <summary>
        /// Creates a Endpoint entity.
        /// </summary>
        /// <returns>Initialized entity.</returns>
        public override IEndpoint CreateEntity()
        {
            // The entity is only created here; it reaches the repository only when SaveRecord adds
            // it.
            var entity = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().EndpointRepository.Create();

            entity.Name = "New Endpoint";

            var components = ComponentListVM.GetItems();

            // Defaults to the first available component so a new endpoint has one; with no
            // components the component guid is left unset.
            if (components != null && components.Any())
                entity.ComponentGuid = components.FirstOrDefault().Key;

            return entity;
        }

        /// <summary>
        /// Base method for populating crud after loading the entity.
        /// </summary>
        public override void SetupVM()
        {
            base.SetupVM();

            var entity = Entity;

            ResetTracking(this);
        }

        /// <summary>
        /// Base method for updating the entity.
        /// </summary>
        public override void UpdateEntity()
        {
            base.UpdateEntity();

            var entity = Entity;
        }

        /// <summary>
        /// Gets an entity by the guid.
        /// </summary>
        /// <param name="guid">Unique id of the entity.</param>
        /// <returns>Configured entity if found, else null.</returns>
        public override IEndpoint? GetEntity(GuidString guid)
        {
            // An empty guid means no stored entity, so the repository is not queried.
            if (guid == GuidString.Empty)
                return null;

            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().EndpointRepository.Find(guid);
        }

        /// <summary>
        /// Base method for removing an entity.
        /// </summary>
        /// <param name="model">Entity to operate on.</param>
        /// <returns>True on success.</returns>
        public override bool RemoveRecord(EngineEndpointEditVM model = null)
        {
            // IsSaving is pushed before the work so the client sees the busy state; the finally
            // block always clears it, even if Remove or Save throws.
            IsSaving = true;

            PushUpdates();

            try
            {
                var context = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().EndpointRepository;

                context.Remove(Entity);

                context.Save();

                // The success event is raised only after Save returns; an exception skips it and
                // propagates to the caller.
                ViewModelItemChanged(this, new VMItemChangedEventArgs
                {
                    Success = true,
                    Message = $"Endpoint removed successfully."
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
        /// Base method for saving an entity.
        /// </summary>
        /// <param name="model">Entity to operate on.</param>
        /// <returns>True on success, False if a duplicate exists.</returns>
        public override bool SaveRecord(EngineEndpointEditVM model = null)
        {
            IsSaving = true;

            PushUpdates();

            try
            {
                var context = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().EndpointRepository;

                // The entity must be updated from the form before the duplicate check and
                // persistence, otherwise stale values would be stored.
                UpdateEntity();

                if (IsAdd)
                {
                    // Duplicates are checked only for new entries; an update keeps its existing
                    // name without this check.
                    if (DuplicateExists(context))
                    {
                        ViewModelItemChanged(this, new VMItemChangedEventArgs()
                        {
                            Success = false,
                            Message = $"Endpoint '{Name}' already exists.",
                        });

                        // Returning here still runs the finally block, so the saving state is
                        // cleared and nothing is added.
                        return false;
                    }

                    context.Add(Entity);
                }
                else
                {
                    context.Update(Entity);
                }

                context.Save();

                // Parameters are saved after the entity, because a new entity's guid is only
                // assigned by the preceding Save.
                context.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

                // Tracking is reset and the guid stored so later saves treat this as an update
                // rather than an add.
                ResetTracking(this);

                _guid = Entity.Guid;

                ViewModelItemChanged(this, new VMItemChangedEventArgs
                {
                    Success = true,
                    Message = $"Endpoint saved successfully."
                });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            return true;
        }

        #endregion IDomainVM<EngineEndpointEditVM,IEndpoint> Members
    }
}
