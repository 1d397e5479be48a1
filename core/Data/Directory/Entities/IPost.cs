/*
 * Declares a directory component for a blog post with a title, slug, body, excerpt, images, URL,
 * type, status and comment settings, linked to an author, an optional blog and an optional parent
 * post.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Data.Directory.Enums;

namespace ElviLor.Data.Directory.Entities;

public interface IPost : IDirectoryComponent
{
    GuidString? BlogGuid { get; set; }

    string Body { get; set; }

    int? CommentCount { get; set; }

    CommentStatus CommentStatus { get; set; }

    string Excerpt { get; set; }

    /// <summary>
    /// ExcerptMaxLength is stored as its own value beside Excerpt; this interface does not tie the
    /// two together.
    /// </summary>
    int ExcerptMaxLength { get; set; }

    bool IsDeleted { get; set; }

    bool IsPublic { get; set; }

    bool IsSecure { get; set; }

    int? MenuSequence { get; set; }

    string MimeType { get; set; }

    /// <summary>
    /// ParentPostGuid and BlogGuid are nullable so a post can stand alone, while PostAuthorGuid is
    /// non-nullable.
    /// </summary>
    GuidString? ParentPostGuid { get; set; }

    GuidString PostAuthorGuid { get; set; }

    string PostImageUrl { get; set; }

    PostStatus PostStatus { get; set; }

    string PostThumbnailImageUrl { get; set; }

    string PostType { get; set; }

    string PostUrl { get; set; }

    DateTime PubishedDate { get; set; }

    string Slug { get; set; }

    string Title { get; set; }
}
