using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Components.IdentityProvider;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Events;
using ElviLor.Web.Models;
using ElviLor.Web.Models.Selection;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.IdentityProvider
{
    /// <summary>
    /// IdentityProvider Edit Model.
    /// </summary>
    public class EngineIdentityProviderEditVM : BaseDirectoryComponentVM<EngineIdentityProviderEditVM, IIdentityProvider, IIdentityProviderComponent>
    {
        #region Constructors

    	/// <summary>
        /// Default Constructor.
        /// </summary>
        public EngineIdentityProviderEditVM()
            : base()
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id"></param>
        public EngineIdentityProviderEditVM(string id)
            : base(id)
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="entity"></param>
        public EngineIdentityProviderEditVM(IIdentityProvider entity)
            : base(entity)
        {

        }
        #endregion

        #region Methods

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        public override void InitVM()
        {
            // The base initialisation runs first, so the view model is only marked loaded once the
            // base state is in place.
            base.InitVM();

            IsLoaded = true;
        }

        /// <summary>
        /// Creates and returns a copy of the current entity.<br />
        /// - This method is used to clone new entities.
        /// </summary>
        /// <returns></returns>
        public override IIdentityProvider CreateEntity()
        {
            // A fresh record comes from the identity provider repository, so it starts with
            // whatever defaults that repository gives.
            var entity = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().IdentityProviderRepository.Create();

            // Placeholder name shown until the user edits it. SaveRecord rejects an add if a
            // record with the same name already exists.
            entity.Name = $"New Identity Provider";

            var list = ComponentListVM.GetItems();

            // With no components listed, ComponentGuid keeps the default set by the repository.
            // Otherwise the first listed component is preselected.
            if (list != null && list.Any())
            {
                entity.ComponentGuid = list.FirstOrDefault().Key;
            }

            return entity;
        }

        /// <summary>
        /// Setups the current view model.<br />
        /// - This method is used to set the state of the view model when the
        /// entity is retrieved or changed but <seealso cref="InitVM"/> was not
        /// called first.
        /// </summary>
        public override void SetupVM()
        {
            base.SetupVM();

            var entity = Entity;

            // Clears change tracking so the page opens with no pending edits.
            ResetTracking(this);
        }

        /// <summary>
        /// Updates the current entity.<br />
        /// - This method is used to update an entity from the view model or
        /// other source to save changes to the entity back to the database.<br />
        /// - This method normally does not save the actual entity to the database.
        /// </summary>
        public override void UpdateEntity()
        {
            base.UpdateEntity();

            var entity = Entity;
        }

        /// <summary>
        /// Gets the entity from the database by the specified guid.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public override IIdentityProvider GetEntity(GuidString guid)
        {
            // An empty guid means there is no stored record, so null is returned without querying
            // the repository.
            if (guid == GuidString.Empty) { return null; }

            var repository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().IdentityProviderRepository;

            return repository.Find(guid);
        }

        /// <summary>
        /// Removes the record from the database.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public override bool RemoveRecord(EngineIdentityProviderEditVM model = null)
        {
            // The busy state is pushed to the page before any database work. The finally block
            // always clears it, even when a call throws, because the exception is not caught here.
            IsSaving = true;
            PushUpdates();

            try
            {
                var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().IdentityProviderRepository;

                // Removal is only staged here and takes effect when Save runs.
                context.Remove(Entity);
                context.Save();

                ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs()
                {
                    Success = true,
                    Message = $@"Identity Provider removed successfully."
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
        /// Saves the record in the database.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public override bool SaveRecord(EngineIdentityProviderEditVM model = null)
        {
            // The page shows a busy state until the finally block clears it. This also happens on
            // the early duplicate return and when an exception propagates.
            IsSaving = true;
            PushUpdates();

            try
            {
                var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().IdentityProviderRepository;

                // The view model values are copied into the entity first, so the duplicate check
                // and the save both see the edited values.
                UpdateEntity();

                
                if (IsAdd)
                {
                    // The duplicate check runs only when adding. Updates skip it, so renaming an
                    // existing record is not checked here.
                    if (this.DuplicateExists<IIdentityProvider>(context))
                    {
                        ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs()
                        {
                            Success = false,
                            Message = $@"IdentityProvider '{Name}' already exists."
                        });

                        // Returning inside the try still runs the finally block. Nothing has been
                        // added or saved at this point.
                        return false;
                    }

                    context.Add(Entity);
                }
                else
                {
                    context.Update(Entity);
                }
                // The record is stored before its parameters; UpdateEntity has already refused a
                // missing required parameter.
                context.Save();
				
				context.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

				// Tracking is reset only after both saves succeed, so a failed save leaves the
				// edits marked as pending.
				ResetTracking(this);

                // Keeps the view model pointing at the stored record, so a record that was just
                // added is treated as existing afterwards.
                _guid = Entity.Guid;

                ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs()
                {
                    Success = true,
                    Message = $@"Identity Provider saved successfully."
                });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            return true;
        }

        #endregion
    }
}
