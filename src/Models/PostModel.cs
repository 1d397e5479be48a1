using System;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Enums;
using ElviLor.ViewModel;

namespace ElviLor.Web.Models
{
    /// <summary>
    /// Blog post view model. IsSecure, BlogGuid and Guid are held in the Observable store through
    /// keyed Get and Set; every other property uses a plain field.
    /// </summary>
    [Serializable]
    public class PostModel : Observable
    {
        /// <summary>
        /// A new post starts as an enabled, non-public, non-secure draft with open comments, an
        /// HTML body and an excerpt limit of 140.
        /// </summary>
        public PostModel()
        {
            // Default body format is HTML; a post built from IPost takes the source's MimeType
            // instead, even when that is null.
            MimeType = "text/html";
            ExcerptMaxLength = 140;
            IsDeleted = false;
            IsPublic = false;
            IsSecure = false;
            EnabledFlag = true;
            PostStatus = PostStatus.Draft;
            CommentStatus = CommentStatus.Open;
        }
        /// <summary>
        /// Does not chain to the parameterless constructor, so none of its defaults apply and every
        /// value comes from post, which must not be null. PostAuthor, the audit fields, Name,
        /// Description, Notes, ComponentGuid and the effective dates are not copied and stay at
        /// their type defaults.
        /// </summary>
        public PostModel(IPost post)
        {
            Title = post.Title;
            Body = post.Body;
            Guid = post.Guid;
            PostUrl = post.PostUrl;
            IsDeleted = post.IsDeleted;
            IsPublic = post.IsPublic;
            IsSecure = post.IsSecure;
            EnabledFlag = post.EnabledFlag;
            PostStatus = post.PostStatus;
            PostType = post.PostType;
            PubishedDate = post.PubishedDate;
            Slug = post.Slug;
            Excerpt = post.Excerpt;
            ExcerptMaxLength = post.ExcerptMaxLength;
            MimeType = post.MimeType;
            PostImageUrl = post.PostImageUrl;
            PostThumbnailImageUrl = post.PostThumbnailImageUrl;

            // Assigned only when the source has a parent; otherwise the field keeps its null
            // default.
            if (post.ParentPostGuid.HasValue) ParentPostGuid = post.ParentPostGuid.Value;
            BlogGuid = post.BlogGuid;
            MenuSequence = post.MenuSequence;
            CommentStatus = post.CommentStatus;
            CommentCount = post.CommentCount;
            PostAuthorGuid = post.PostAuthorGuid;
        }


        /// <summary>
        /// The audit fields that follow are set only by callers; an unset date reads as
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _createdDate;

        public virtual String PostImageUrl
        {
            get { return _postImageUrl; }
            set { _postImageUrl = value; }
        }

        public virtual String PostThumbnailImageUrl
        {
            get { return _postThumbnailImageUrl; }
            set { _postThumbnailImageUrl = value; }
        }

        public virtual Boolean IsSecure
        {
            // The key string names the entry in the Observable store; getter and setter must use
            // the same key or a written value will not be read back.
            get { return Get<Boolean>("IsSecure"); }
            set { Set(value, "IsSecure"); }
        }

        public virtual GuidString? BlogGuid
        {
            get { return Get<GuidString>("BlogGuid"); }
            set { Set(value, "BlogGuid"); }
        }

        /// <summary>
        /// Gets or sets the GUID for this object instance.
        /// </summary>
        /// <value>
        /// The GUID for this object instance.
        /// </value>
        public virtual GuidString Guid
        {
            get { return Get<GuidString>("Guid"); }
            set { Set(value, "Guid"); }
        }

        

        /// <summary>
        /// Gets or sets the author guid.
        /// </summary>
        /// <value>
        /// The author guid.
        /// </value>
        public virtual GuidString PostAuthorGuid
        {
            get { return _postAuthorGuid; }
            set { _postAuthorGuid = value; }
        }

        /// <summary>
        /// Neither constructor fills this; only PostAuthorGuid is copied from the source post.
        /// </summary>
        public virtual IUserAccount PostAuthor { get; set; }
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public virtual String Title { get; set; }

        /// <summary>
        /// Gets or sets the body.
        /// </summary>
        /// <value>
        /// The body.
        /// </value>
        public virtual String Body { get; set; }

        /// <summary>
        /// Gets or sets the pubished date.
        /// </summary>
        /// <value>
        /// The pubished date.
        /// </value>
        public virtual DateTime PubishedDate
        {
            get { return _pubishedDate; }
            set { _pubishedDate = value; }
        }

        /// <summary>
        /// Gets or sets the slug.
        /// </summary>
        /// <value>
        /// The slug.
        /// </value>
        public virtual String Slug
        {
            get { return _slug; }
            set { _slug = value; }
        }

        /// <summary>
        /// Gets or sets the is public.
        /// </summary>
        /// <value>
        /// The is public.
        /// </value>
        public virtual Boolean IsPublic
        {
            get { return _isPublic; }
            set { _isPublic = value; }
        }

        /// <summary>
        /// Gets or sets the is deleted.
        /// </summary>
        /// <value>
        /// The is deleted.
        /// </value>
        public virtual Boolean IsDeleted
        {
            get { return _isDeleted; }
            set { _isDeleted = value; }
        }

        /// <summary>
        /// Gets or sets the excerpt.
        /// </summary>
        /// <value>
        /// The excerpt.
        /// </value>
        public virtual String Excerpt
        {
            get { return _excerpt; }
            set { _excerpt = value; }
        }

        /// <summary>
        /// Carried as data; this class never trims Excerpt to fit it.
        /// </summary>
        public virtual Int32 ExcerptMaxLength
        {
            get { return _excerptMaxLength; }
            set { _excerptMaxLength = value; }
        }

        /// <summary>
        /// Gets or sets the post status.
        /// </summary>
        /// <value>
        /// The post status.
        /// </value>
        public virtual PostStatus PostStatus
        {
            get { return _postStatus; }
            set { _postStatus = value; }
        }

        /// <summary>
        /// Gets or sets the type of the post.
        /// </summary>
        /// <value>
        /// The type of the post.
        /// </value>
        public virtual String PostType
        {
            get { return _postType; }
            set { _postType = value; }
        }



        public virtual CommentStatus CommentStatus
        {
            get { return _commentStatus; }
            set { _commentStatus = value; }
        }

        /// <summary>
        /// Gets or sets the type of the MIME.
        /// </summary>
        /// <value>
        /// The type of the MIME.
        /// </value>
        public virtual String MimeType
        {
            get { return _mimeType; }
            set { _mimeType = value; }
        }

        /// <summary>
        /// Gets or sets the post URL.
        /// </summary>
        /// <value>
        /// The post URL.
        /// </value>
        public virtual String PostUrl
        {
            get { return _postUrl; }
            set { _postUrl = value; }
        }




        /// <summary>
        /// Gets or sets the parent global unique identifier.
        /// </summary>
        /// <value>
        /// The parent global unique identifier.
        /// </value>
        public virtual GuidString? ParentPostGuid
        {
            get { return _parentPostGuid; }
            set { _parentPostGuid = value; }
        }



        /// <summary>
        /// Nullable, so an unset source value stays null rather than becoming zero.
        /// </summary>
        public virtual int? MenuSequence
        {
            get { return _menuSequence; }
            set { _menuSequence = value; }
        }

        public int? CommentCount
        {
            get { return _commentCount; }
            set { _commentCount = value; }
        }


        /// <summary>
        /// Gets or sets the date this entity was created.
        /// </summary>
        /// <value>
        /// The date the entity was created.
        /// </value>
        public virtual DateTime CreatedDate
        {
            get { return _createdDate; }
            set { _createdDate = value; }
        }

        private String _createdBy;

        /// <summary>
        /// Gets or sets the name of the user who created this entity instance.
        /// </summary>
        /// <value>
        /// The name of the user who created this entity instance.
        /// </value>
        public virtual String CreatedBy
        {
            get { return _createdBy; }
            set { _createdBy = value; }
        }

        private DateTime _updatedDate;

        /// <summary>
        /// Gets or sets the date this entity was last updated.
        /// </summary>
        /// <value>
        /// The date the entity was last updated.
        /// </value>
        public virtual DateTime UpdatedDate
        {
            get { return _updatedDate; }
            set { _updatedDate = value; }
        }

        private String _updatedBy;

        /// <summary>
        /// Gets or sets the name of the user who last updated this entity instance.
        /// </summary>
        /// <value>
        /// The name of the user who last updated this entity instance.
        /// </value>
        public virtual String UpdatedBy
        {
            get { return _updatedBy; }
            set { _updatedBy = value; }
        }

        private String _name;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public virtual String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private String _description;

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public virtual String Description
        {
            get { return _description; }
            set { _description = value; }
        }

        private String _notes;

        /// <summary>
        /// Gets or sets the notes.
        /// </summary>
        /// <value>
        /// The notes.
        /// </value>
        public virtual String Notes
        {
            get { return _notes; }
            set { _notes = value; }
        }

        private GuidString _componentGuid;

        /// <summary>
        /// Gets or sets the component global unique identifier.
        /// </summary>
        /// <value>
        /// The component global unique identifier.
        /// </value>
        public virtual GuidString ComponentGuid
        {
            get { return _componentGuid; }
            set { _componentGuid = value; }
        }

        /// <summary>
        /// True for new posts; copied from the source when built from IPost.
        /// </summary>
        private Boolean _enabledFlag;

        /// <summary>
        /// Gets or sets the enabled flag.
        /// <c>true</c> if [enabled flag]; otherwise, <c>false</c>.
        /// </summary>
        /// <value>
        /// <c>true</c> if [enabled flag]; otherwise, <c>false</c>.
        /// </value>
        public virtual Boolean EnabledFlag
        {
            get { return _enabledFlag; }
            set { _enabledFlag = value; }
        }

        private DateTime _effectiveFromDate;

        /// <summary>
        /// Gets or sets the effective from date.
        /// </summary>
        /// <value>
        /// The effective from date.
        /// </value>
        public virtual DateTime EffectiveFromDate
        {
            get { return _effectiveFromDate; }
            set { _effectiveFromDate = value; }
        }

        /// <summary>
        /// Unlike EffectiveFromDate, this can be null, and is until set.
        /// </summary>
        private DateTime? _effectiveToDate;

        /// <summary>
        /// Gets or sets the effective to date.
        /// </summary>
        /// <value>
        /// The effective to date.
        /// </value>
        public virtual DateTime? EffectiveToDate
        {
            get { return _effectiveToDate; }
            set { _effectiveToDate = value; }
        }

        
        /// <summary>
        /// Backing fields for the plain properties; they start at type defaults (null, false, zero)
        /// until a constructor or setter assigns them.
        /// </summary>
        GuidString _postAuthorGuid;
        DateTime _pubishedDate;
        String _slug;
        Boolean _isPublic;
        Boolean _isDeleted;
        String _excerpt;
        Int32 _excerptMaxLength;
        PostStatus _postStatus;
        String _postType;
        ElviLor.Data.Directory.Enums.CommentStatus _commentStatus;
        String _mimeType;
        String _postUrl;
        GuidString? _parentPostGuid;
        Int32? _menuSequence;
        Int32? _commentCount;
        private String _postImageUrl;
        private String _postThumbnailImageUrl;
    }
}
