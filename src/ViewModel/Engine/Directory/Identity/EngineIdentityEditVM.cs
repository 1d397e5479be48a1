/*
 * Edit view model for a single identity record. It copies the entity's user name, password and
 * identity provider guid into tracked properties, and writes them back before saving. Records are
 * read and written through the identity repository, which it reaches through the directory
 * feature's context on each call. SetupVM loads the fields from Entity and then resets change
 * tracking. SaveRecord calls UpdateEntity before it either adds or updates the record. SaveRecord
 * and RemoveRecord set IsSaving and push updates both before and after their work, and the finally
 * blocks clear it again even when an exception escapes.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.Identity
{
    using ElviLor.Abstractions.Types;
    using ElviLor.Components.Identity;
    using ElviLor.Data.Directory.Entities;
    using ElviLor.Features.Directory;
    using ElviLor.Managers.Engine;
    using ElviLor.Web.Events;
    using ElviLor.Web.ViewModel.Base.Directory;
    using ElviLor.Web.ViewModel.Engine.Directory.IdentityProvider;
    using System;
    using System.Collections.Generic;
    using System.Linq;


    /// <summary>
    /// Defines the <see cref="EngineIdentityEditVM" />
    /// </summary>
    public class EngineIdentityEditVM : BaseDirectoryComponentVM<EngineIdentityEditVM, IIdentity, IIdentityComponent>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EngineIdentityEditVM"/> class.
        /// </summary>
        public EngineIdentityEditVM() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineIdentityEditVM"/> class.
        /// </summary>
        /// <param name="id">The id<see cref="string"/></param>
        public EngineIdentityEditVM(string id) : base(id)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineIdentityEditVM"/> class.
        /// </summary>
        /// <param name="entity">The entity<see cref="IIdentity"/></param>
        public EngineIdentityEditVM(IIdentity entity) : base(entity)
        { }

        /// <summary>
        /// Gets or sets the UserName
        /// </summary>
        public string UserName { get => Get<string>(); set => Set(value); }

        /// <summary>
        /// Gets or sets the Password
        /// </summary>
        public string Password { get => Get<string>(); set => Set(value); }

        /// <summary>
        /// Gets or sets the IdentityProvider
        /// </summary>
        public GuidString IdentityProviderGuid { get => Get<GuidString>(); set => Set(value); }

        /// <summary>
        /// Gets or sets the IdentityProviderListVM
        /// </summary>
        public EngineIdentityProviderLookupVM IdentityProviderListVM { get => Get<EngineIdentityProviderLookupVM>(); set => Set(value); }

        /// <summary>
        /// The InitVM
        /// </summary>
        public override void InitVM()
        {
            // The base initialization runs before this class creates its own provider lookup.
            base.InitVM();

            // The provider lookup is created with Refresh set and paging turned off, so it loads
            // every identity provider as a single unpaged list for the picker.
            IdentityProviderListVM = new Engine.Directory.IdentityProvider.EngineIdentityProviderLookupVM();
            IdentityProviderListVM.Refresh = true;
            IdentityProviderListVM.IsPaged = false;

            // Links IdentityProviderGuid to the lookup's Key, so the chosen provider and this
            // property stay tied together.
            ElviLor.Utils.Binding.Create(() => IdentityProviderGuid == IdentityProviderListVM.Key);

            IsLoaded = true;
        }

        /// <summary>
        /// The CreateEntity
        /// </summary>
        /// <returns>The <see cref="IIdentity"/></returns>
        public override IIdentity CreateEntity()
        {
            // The repository creates a blank entity here, but it is not added to the store until
            // SaveRecord calls repo.Add.
            var entity = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().IdentityRepository.Create();
            entity.Name = "New Identity";

            // The new record defaults to the first component in ComponentListVM. If that list is
            // null or empty, ComponentGuid keeps whatever value the repository's Create gave it.
            var components = ComponentListVM.GetItems();
            if (components != null && components.Any())
            {
                entity.ComponentGuid = components.FirstOrDefault().Key;
            }

            return entity;
        }

        /// <summary>
        /// The SetupVM
        /// </summary>
        public override void SetupVM()
        {
            base.SetupVM();

            var entity = Entity;

            if (entity != null)
            {
                UserName = entity.UserName;
                Password = entity.Password;
                // A null provider guid on the entity becomes GuidString.Empty, so the property
                // never holds null and UpdateEntity's IsEmpty check works.
                IdentityProviderGuid = entity.IdentityProviderGuid ?? GuidString.Empty;
            }
            else
            {
                UserName = null;
                Password = null;
                IdentityProviderGuid = GuidString.Empty;
            }

            // Tracking is reset after all the assignments, so values loaded from the entity count
            // as the baseline rather than as user edits.
            ResetTracking(this);
        }

        /// <summary>
        /// The UpdateEntity
        /// </summary>
        public override void UpdateEntity()
        {
            // The base class writes its shared fields first, then this method adds the
            // identity-specific ones.
            base.UpdateEntity();
            var entity = Entity;

            if (entity != null)
            {
                entity.UserName = UserName;
                entity.Password = Password;
                // An empty selection does not overwrite the entity. Clearing the picker therefore
                // leaves the provider the entity already had.
                if (!IdentityProviderGuid.IsEmpty)
                {
                    entity.IdentityProviderGuid = IdentityProviderGuid;
                }
            }
        }

        /// <summary>
        /// The GetEntity
        /// </summary>
        /// <param name="guid">The guid<see cref="GuidString"/></param>
        /// <returns>The <see cref="IIdentity"/></returns>
        public override IIdentity GetEntity(GuidString guid)
        {
            // An empty guid returns null without querying the repository. SetupVM then clears all
            // three fields.
            if (guid == GuidString.Empty) { return null; }
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().IdentityRepository.Find(guid);
        }

        /// <summary>
        /// The RemoveRecord
        /// </summary>
        /// <param name="model">The model<see cref="EngineIdentityEditVM"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool RemoveRecord(EngineIdentityEditVM model = null)
        {
            // IsSaving is pushed to the view before any repository work, so the busy state shows
            // while removal runs.
            IsSaving = true;
            PushUpdates();

            try
            {
                var repo = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().IdentityRepository;

                // Remove only marks the entity; the deletion is written by Save on the next line.
                repo.Remove(Entity);
                repo.Save();

                ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs { Success = true,
                    Message = "Identity removed successfully."
                });

            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            // Reached only if no exception escapes, so the result is always true. Failures surface
            // as exceptions instead.
            return true;
        }

        /// <summary>
        /// The SaveRecord
        /// </summary>
        /// <param name="model">The model<see cref="EngineIdentityEditVM"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool SaveRecord(EngineIdentityEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();
            try
            {
                var repo = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager()
                    .GetFeature<IDirectoryCarbonFeature>().GetContext().IdentityRepository;
                // The entity must carry the current field values before Add or Update, otherwise
                // the stale loaded values would be stored.
                UpdateEntity();

                if (IsAdd)
                {
                    // The duplicate check runs only when adding. On a duplicate it returns false
                    // without saving, and the finally block still clears IsSaving.
                    if (DuplicateExists(repo))
                    {
                        ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs
                        {
                            Success = false,
                            Message = $"Identity '{Name}' already exists.",
                        });

                        return false;
                    }

                    repo.Add(Entity);
                }
                else { repo.Update(Entity); }

                repo.Save();
                // Parameters are saved after the entity itself has been saved, using the entity's
                // parameter definitions and the converted parameter values.
                repo.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

                // Tracking is reset after a successful save, so the saved values become the new
                // unchanged baseline.
                ResetTracking(this);

                // _guid takes the saved entity's guid, so a newly added record is identified by
                // its stored guid from then on.
                _guid = Entity.Guid;
                ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs
                {
                    Success = true,
                    Message = $"Identity saved successfully.",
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
