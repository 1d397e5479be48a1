/*
 * Edits a single blog record: SetupVM copies the loaded entity's URL, image URL, public and secure
 * flags and parent blog into bindable properties, UpdateEntity writes them back, and SaveRecord or
 * RemoveRecord pass the change to the directory feature's blog repository. The embedded
 * parent-blog lookup is tied to this record's Guid and to the chosen parent. It is kept disabled
 * while a new, unsaved blog is being added, then enabled and refreshed once the record is stored.
 * Each repository access resolves the manager, directory feature and context anew rather than
 * holding a reference.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;

using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Utils;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base.Directory;

#endregion

namespace ElviLor.Web.ViewModel.Engine.Directory.Blog
{
    public class EngineBlogEditVM : BaseDirectoryComponentVM<EngineBlogEditVM, Data.Directory.Entities.IBlog, Components.Blog.IBlogComponent>
    {
        #region Constructors and Destructors

        public EngineBlogEditVM() { }

        public EngineBlogEditVM(string id)
            : base(id) { }

        public EngineBlogEditVM(IBlog entity)
            : base(entity) { }

        #endregion

        #region Public and Private Properties

        public string BlogUrl
        {
            get => Get<string>();
            set => Set(value);
        }

        public string BlogImageUrl
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool IsPublic
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsSecure
        {
            get => Get<bool>();
            set => Set(value);
        }

        public GuidString ParentBlogGuid
        {
            get => Get<GuidString>();
            set => Set(value);
        }

        public EngineParentBlogLookupVM ParentBlogListVM
        {
            get => Get<EngineParentBlogLookupVM>();
            set => Set(value);
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Creates the parent lookup disabled with a refresh pending. The first binding ties this
        /// record's Guid to the lookup's BlogGuid, which the lookup leaves out of its results. The
        /// second ties the lookup's selected Key to ParentBlogGuid. IsLoaded is set only after both
        /// bindings exist.
        /// </summary>
        public override void InitVM()
        {
            base.InitVM();

            ParentBlogListVM = new EngineParentBlogLookupVM();
            ParentBlogListVM.Refresh = true;
            ParentBlogListVM.IsEnabled = false;
            Binding.Create(() => Guid == ParentBlogListVM.BlogGuid);
            Binding.Create(() => ParentBlogGuid == ParentBlogListVM.Key);

            IsLoaded = true;
        }

        /// <summary>
        /// Builds an unsaved entity from the repository, names it "New Blog" and preselects the
        /// first component list entry when there is one. With a null or empty component list,
        /// ComponentGuid stays as the repository created it. The parent lookup stays disabled until
        /// SaveRecord enables it.
        /// </summary>
        public override IBlog CreateEntity()
        {
            var newEntity = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                                          .GetFeature<IDirectoryCarbonFeature>()
                                          .GetContext()
                                          .BlogRepository.Create();
            newEntity.Name = "New Blog";

            var componentItems = ComponentListVM.GetItems();
            if (componentItems != null && componentItems.Any())
            {
                newEntity.ComponentGuid = componentItems.FirstOrDefault().Key;
            }

            ParentBlogListVM.IsEnabled = false;
            Changed(() => ParentBlogListVM);

            return newEntity;
        }

        public override void SetupVM()
        {
            base.SetupVM();

            var entity = Entity;
            if (entity is not null)
            {
                BlogUrl = entity.BlogUrl;
                BlogImageUrl = entity.BlogImageUrl;
                IsPublic = entity.IsPublic;
                IsSecure = entity.IsSecure;

                // A null parent becomes GuidString.Empty here, and UpdateEntity later writes that
                // value back rather than null.
                ParentBlogGuid = entity.ParentBlogGuid ?? GuidString.Empty;

                // An existing blog gets an enabled lookup with a refresh queued; while adding, the
                // lookup stays disabled.
                if (!IsAdd)
                {
                    ParentBlogListVM.IsEnabled = true;
                    ParentBlogListVM.Refresh = true;
                    Changed(() => ParentBlogListVM);
                }
                else
                {
                    ParentBlogListVM.IsEnabled = false;
                    Changed(() => ParentBlogListVM);
                }
            }
            else
            {
                BlogUrl = null;
                BlogImageUrl = null;
                IsPublic = false;
                IsSecure = false;

                ParentBlogGuid = GuidString.Empty;
            }

            // When neither the base setup nor the entity supplied a component, a fixed component
            // GUID is used as the default.
            if (ComponentGuid.IsEmpty)
            {
                ComponentGuid = GuidString.Parse("ad12c78c-47e8-4dc3-a36b-4fec33bdc7a5");
            }

            // Tracking is reset only after every value has been copied, so the loaded values
            // become the baseline.
            ResetTracking(this);
        }

        /// <summary>
        /// Base fields are written first, then the blog-specific ones; with no entity, only the
        /// base update happens.
        /// </summary>
        public override void UpdateEntity()
        {
            base.UpdateEntity();

            var entity = Entity;
            if (entity is not null)
            {
                entity.BlogUrl = BlogUrl;
                entity.BlogImageUrl = BlogImageUrl;
                entity.IsPublic = IsPublic;
                entity.IsSecure = IsSecure;
                entity.ParentBlogGuid = ParentBlogGuid;
            }
        }

        /// <summary>
        /// An empty guid returns null without touching the repository; otherwise the result of Find
        /// is returned unchanged.
        /// </summary>
        public override IBlog GetEntity(GuidString guid)
        {
            if (guid == GuidString.Empty)
            {
                return null;
            }

            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                                 .GetFeature<IDirectoryCarbonFeature>()
                                 .GetContext()
                                 .BlogRepository
                                 .Find(guid);
        }

        /// <summary>
        /// IsSaving is raised and pushed before the repository work and cleared in finally, so the
        /// busy state drops even when Remove or Save throws. Such an exception still reaches the
        /// caller, and no event is raised for it.
        /// </summary>
        public override bool RemoveRecord(EngineBlogEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                var repo = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                                         .GetFeature<IDirectoryCarbonFeature>()
                                         .GetContext()
                                         .BlogRepository;

                repo.Remove(Entity);
                repo.Save();

                ViewModelItemChanged(this, new VMItemChangedEventArgs {Success = true, Message = "Blog removed successfully."});
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            return true;
        }

        public override bool SaveRecord(EngineBlogEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                var repo = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                                         .GetFeature<IDirectoryCarbonFeature>()
                                         .GetContext()
                                         .BlogRepository;

                // Properties are copied into the entity before it is added or updated, so the
                // repository receives the current values.
                UpdateEntity();

                if (IsAdd)
                {
                    // A duplicate returns false before Add, after raising a failure event that
                    // names the blog; finally still clears IsSaving.
                    if (DuplicateExists(repo))
                    {
                        ViewModelItemChanged(this, new VMItemChangedEventArgs {Success = false, Message = $"Blog '{Name}' already exists."});
                        return false;
                    }

                    repo.Add(Entity);
                }
                else
                {
                    repo.Update(Entity);
                }

                // Parameters are saved after the entity itself, from the definitions and the
                // converted current values.
                repo.Save();
                repo.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

                ResetTracking(this);

                // The stored entity's Guid is copied into _guid, so a record that was new is
                // afterwards addressed by its stored Guid.
                _guid = Entity.Guid;

                // Once the blog is stored, the parent lookup is enabled and refreshed, as in the
                // existing-record branch of SetupVM.
                ParentBlogListVM.IsEnabled = true;
                ParentBlogListVM.Refresh = true;
                Changed(() => ParentBlogListVM);

                ViewModelItemChanged(this, new VMItemChangedEventArgs {Success = true, Message = "Blog saved successfully."});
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
