/*
 * Backs the post edit form by loading an IPost into bindable properties, copying them back and
 * saving or removing the post through the directory feature's post repository. InitVM builds the
 * blog, user and parent-post lookups and binds their keys to the post's Guid properties.
 * CreateEntity supplies defaults for a new post, SetupVM fills the properties from Entity or from
 * defaults when there is none, and UpdateEntity writes them back. SaveRecord calls UpdateEntity
 * before adding or updating, then saves the parameters and reports the outcome through
 * ViewModelItemChanged.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Abstractions.Utils;
using ElviLor.Components.Post;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Enums;
using ElviLor.Extensions;
using ElviLor.Features.Directory;
using ElviLor.Identity.Extensions;
using ElviLor.Managers.Engine;
using ElviLor.Utils;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Web.ViewModel.Engine.Directory.Blog;
using ElviLor.Web.ViewModel.Engine.User;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.ViewModel.Engine.Directory.Posts
{
    public class EnginePostEditVM : BaseDirectoryComponentVM<EnginePostEditVM, IPost, IPostComponent>
    {
        public EnginePostEditVM()
        {
        }

        public EnginePostEditVM(string id) : base(id)
        {
        }

        public EnginePostEditVM(IPost entity) : base(entity)
        {
        }

        public GuidString PostAuthorGuid
        {
            get => Get<GuidString>();
            set => Set(value);
        }

        public string Excerpt
        {
            get => Get<string>();
            set => Set(value);
        }

        public string Title
        {
            get => Get<string>();
            set => Set(value);
        }

        public string Body
        {
            get => Get<string>();
            set => Set(value);
        }

        public DateTime PubishedDate
        {
            // Shown in the user's time: a stored (UTC) value is converted, a time the page sent
            // without a zone is the user's already; UpdateEntity stores it back in UTC.
            get => Get<DateTime>().ToUserDateTime();
            set => Set(value);
        }

        public string Slug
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

        public bool IsDeleted
        {
            get => Get<bool>();
            set => Set(value);
        }

        public int ExcerptMaxLength
        {
            get => Get<int>();
            set => Set(value);
        }

        public PostStatus PostStatus
        {
            get => Get<PostStatus>();
            set => Set(value);
        }

        public EngineBlogLookupVM BlogListVM
        {
            get => Get<EngineBlogLookupVM>();
            set => Set(value);
        }

        public EngineUserLookupVM UserListVM
        {
            get => Get<EngineUserLookupVM>();
            set => Set(value);
        }

        /// <summary>
        /// Built anew on each read and offers only Draft and Publish, keyed by the enum's int value
        /// so a select list can bind to PostStatus.
        /// </summary>
        public List<KeyValuePair<int, string>> PostStatusList => new List<KeyValuePair<int, string>>()
        {
            new KeyValuePair<int, string>((int)PostStatus.Draft, "Draft"),
            new KeyValuePair<int, string>((int)PostStatus.Publish, "Publish")
        };

        public string PostType
        {
            get => Get<string>();
            set => Set(value);
        }

        public CommentStatus CommentStatus
        {
            get => Get<CommentStatus>();
            set => Set(value);
        }

        public string MimeType
        {
            get => Get<string>();
            set => Set(value);
        }

        public string PostUrl
        {
            get => Get<string>();
            set => Set(value);
        }

        public GuidString? ParentPostGuid
        {
            get => Get<GuidString>();
            set => Set(value);
        }

        public EngineParentPostLookupVM ParentPostListVM
        {
            get => Get<EngineParentPostLookupVM>();
            set => Set(value);
        }

        public int? MenuSequence
        {
            get => Get<int?>();
            set => Set(value);
        }

        public int? CommentCount
        {
            get => Get<int?>();
            set => Set(value);
        }

        public GuidString? BlogGuid
        {
            get => Get<GuidString?>();
            set => Set(value);
        }

        public string PostImageUrl
        {
            get => Get<string>();
            set => Set(value);
        }

        public string PostThumbnailImageUrl
        {
            get => Get<string>();
            set => Set(value);
        }

        public override void InitVM()
        {
            base.InitVM();

            // The lookups must exist before the bindings below, which read their Key and PostGuid.
            // Each one is unpaged and has Refresh set, so it loads its whole list.
            BlogListVM = new EngineBlogLookupVM
            {
                Refresh = true,
                IsPaged = false
            };

            UserListVM = new EngineUserLookupVM
            {
                Refresh = true,
                IsPaged = false
            };

            ParentPostListVM = new EngineParentPostLookupVM
            {
                Refresh = true,
                IsPaged = false
            };

            // Keeps each selected key in its lookup and the matching Guid property in step, so
            // choosing an item in a lookup sets the post's blog, parent or author; the parent
            // lookup leaves out the post being edited.
            Binding.Create(() => BlogGuid == BlogListVM.Key);
            Binding.Create(() => ParentPostGuid == ParentPostListVM.Key);
            Binding.Create(() => PostAuthorGuid == UserListVM.Key);
            Binding.Create(() => Guid == ParentPostListVM.PostGuid);

            // IsLoaded is set only once the lookups and bindings are in place.
            IsLoaded = true;
        }

        public override IPost CreateEntity()
        {
            // Starts a new post from the repository with defaults: a placeholder name, the first
            // listed component, blog and author, a 140-character excerpt limit, HTML content and
            // the current UTC time as the published date.
            var entity = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().PostRepository.Create();
            entity.Name = "New Post";
            // An empty component list leaves ComponentGuid empty, and an empty blog list leaves
            // BlogGuid null.
            entity.ComponentGuid = ComponentListVM.GetItems().FirstOrDefault()?.Key ?? GuidString.Empty;
            entity.BlogGuid = BlogListVM.GetItems().FirstOrDefault()?.Key;
            entity.PostAuthorGuid = UserListVM.GetItems().FirstOrDefault().Key;
            entity.ExcerptMaxLength = 140;
            entity.MimeType = "text/html";
            entity.PubishedDate = SystemClock.UtcNow;

            // The parent lookup stays disabled while a post is being created, and Changed signals
            // the view that ParentPostListVM was modified.
            ParentPostListVM.IsEnabled = false;
            Changed(() => ParentPostListVM);

            return entity;
        }

        public override void SetupVM()
        {
            base.SetupVM();

            // Entity is read once, and a null entity takes the defaults branch below.
            var entity = Entity;

            if (entity != null)
            {
                PostUrl = entity.PostUrl;
                IsDeleted = entity.IsDeleted;
                IsPublic = entity.IsPublic;
                IsSecure = entity.IsSecure;
                EnabledFlag = entity.EnabledFlag;
                PostStatus = entity.PostStatus;
                PostType = entity.PostType;
                PubishedDate = entity.PubishedDate;
                Title = entity.Title;
                Body = entity.Body;
                PostImageUrl = entity.PostImageUrl;
                PostThumbnailImageUrl = entity.PostThumbnailImageUrl;
                Slug = entity.Slug;
                Excerpt = entity.Excerpt;
                ExcerptMaxLength = entity.ExcerptMaxLength;
                MimeType = entity.MimeType;
                MenuSequence = entity.MenuSequence;
                PostAuthorGuid = entity.PostAuthorGuid;

                BlogGuid = entity.BlogGuid;

                CommentStatus = entity.CommentStatus;
                CommentCount = entity.CommentCount;

                // A post without a parent is edited with GuidString.Empty in place of null.
                ParentPostGuid = entity.ParentPostGuid ?? GuidString.Empty;


                // Only an existing post gets an enabled, refreshed parent lookup. During an add it
                // stays disabled, as CreateEntity leaves it.
                if (!IsAdd)
                {
                    ParentPostListVM.IsEnabled = true;
                    ParentPostListVM.Refresh = true;
                    Changed(() => ParentPostListVM);
                }
                else
                {
                    ParentPostListVM.IsEnabled = false;
                    Changed(() => ParentPostListVM);
                }

                // Falls back to the entity's Name, so a post from CreateEntity with no title shows
                // "New Post".
                if (Title.IsNullOrEmpty())
                {
                    Title = entity.Name;
                }
            }
            else
            {
                // With no entity every field gets a default: a secure, enabled draft of type
                // "post" with open comments and no author or parent, plus the same 140 excerpt
                // limit and HTML MIME type that CreateEntity uses.
                Body = null;
                Title = null;
                PostUrl = null;
                IsPublic = false;
                IsSecure = true;
                IsDeleted = false;
                EnabledFlag = true;
                PostStatus = PostStatus.Draft;
                PostType = "post";
                PubishedDate = SystemClock.UtcNow;
                Slug = null;
                Excerpt = null;
                ExcerptMaxLength = 140;
                MimeType = "text/html";
                PostImageUrl = null;
                PostThumbnailImageUrl = null;
                MenuSequence = null;
                PostAuthorGuid = GuidString.Empty;
                ParentPostGuid = GuidString.Empty;
                CommentStatus = CommentStatus.Open;
                CommentCount = 0;
            }

            // Runs after every assignment above, so the loaded values form the tracked starting
            // state.
            ResetTracking(this);
        }

        /// <summary>
        /// An empty parent selection is stored as no parent.
        /// </summary>
        public override void UpdateEntity()
        {
            base.UpdateEntity();

            var entity = Entity;

            // Nothing is written when Entity is null.
            if (entity != null)
            {
                entity.Title = Title;
                entity.Body = Body;
                entity.PostUrl = PostUrl;
                entity.IsPublic = IsPublic;
                entity.IsSecure = IsSecure;
                entity.IsDeleted = IsDeleted;
                entity.EnabledFlag = EnabledFlag;
                entity.PostStatus = PostStatus;
                entity.PostType = PostType;
                entity.PubishedDate = PubishedDate.FromUserDateTime();
                entity.Slug = Slug;
                entity.Excerpt = Excerpt;
                entity.ExcerptMaxLength = ExcerptMaxLength;
                entity.MimeType = MimeType;
                entity.BlogGuid = BlogGuid;
                entity.PostAuthorGuid = PostAuthorGuid;
                entity.ParentPostGuid = ParentPostGuid.IsNullOrEmpty() ? null : ParentPostGuid;
                entity.PostImageUrl = PostImageUrl;
                entity.PostThumbnailImageUrl = PostThumbnailImageUrl;
                entity.MenuSequence = MenuSequence;
                entity.CommentStatus = CommentStatus;
                entity.CommentCount = CommentCount;

                // Checked on the entity after the copy, so a blank Title is stored as the Name,
                // the same fallback that SetupVM shows.
                if (entity.Title.IsNullOrEmpty())
                {
                    entity.Title = entity.Name;
                }
            }
        }

        public override IPost GetEntity(GuidString guid)
        {
            // An empty Guid gives null without a repository lookup.
            if (guid == GuidString.Empty)
            {
                return null;
            }

            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().PostRepository.Find(guid);
        }

        /// <summary>
        /// IsSaving is raised and pushed to the view before the removal. The finally block clears
        /// it and pushes again even if Remove or Save throws. Success is reported through
        /// ViewModelItemChanged with true returned, and an exception propagates instead of
        /// producing false.
        /// </summary>
        public override bool RemoveRecord(EnginePostEditVM model = null)
        {
            IsSaving = true;

            PushUpdates();
            try
            {
                var repo = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().PostRepository;

                repo.Remove(Entity);
                repo.Save();

                ViewModelItemChanged(this, new Events.VMItemChangedEventArgs { Success = true, Message = "Post removed successfully." });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            return true;
        }

        public override bool SaveRecord(EnginePostEditVM model = null)
        {
            // Same IsSaving bracket as RemoveRecord. The finally block also runs on the duplicate
            // early return, so the flag is cleared there as well.
            IsSaving = true;
            PushUpdates();

            try
            {
                var repo = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().PostRepository;

                // The form's values are copied into Entity before the duplicate check and before
                // the add or update, so both work on the edited post.
                UpdateEntity();

                if (IsAdd)
                {
                    // Only new posts are checked for duplicates. A hit reports failure with the
                    // post's Name and returns false before anything is saved.
                    if (DuplicateExists(repo))
                    {
                        ViewModelItemChanged(this, new Events.VMItemChangedEventArgs { Success = false, Message = "Post '" + Name + "' already exists." });
                        return false;
                    }

                    repo.Add(Entity);
                }
                else
                {
                    repo.Update(Entity);
                }

                // The post is saved first, and its parameters, converted from the form by
                // ConvertParameters, are saved after it.
                repo.Save();
                repo.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

                // After a successful save the tracked state is reset and the Guid is taken from
                // the entity, so a newly added post is afterwards addressed by its own Guid.
                ResetTracking(this);
                _guid = Entity.Guid;

                ViewModelItemChanged(this, new Events.VMItemChangedEventArgs { Success = true, Message = "Post saved successfully." });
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
