/*
 * A post component: title, slug, body, excerpt, MIME type and post type, image and post URLs. It
 * also holds its author, optional blog and parent post Guids, comment and publishing status,
 * deleted, public and secure flags, and menu order.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Enums;

namespace ElviLor.Data.Directory.Model;

public class Post : ComponentRecord, IPost
{
    public GuidString? BlogGuid { get; set; }

    public string Body { get; set; }

    public int? CommentCount { get; set; }

    public CommentStatus CommentStatus { get; set; }

    public string Excerpt { get; set; }

    /// <summary>
    /// Stored alongside Excerpt; this type does not apply it to Excerpt.
    /// </summary>
    public int ExcerptMaxLength { get; set; }

    public bool IsDeleted { get; set; }

    public bool IsPublic { get; set; }

    public bool IsSecure { get; set; }

    public int? MenuSequence { get; set; }

    public string MimeType { get; set; }

    public GuidString? ParentPostGuid { get; set; }

    public GuidString PostAuthorGuid { get; set; }

    public string PostImageUrl { get; set; }

    public PostStatus PostStatus { get; set; }

    public string PostThumbnailImageUrl { get; set; }

    public string PostType { get; set; }

    public string PostUrl { get; set; }

    /// <summary>
    /// Non-nullable, so an unset value is DateTime.MinValue.
    /// </summary>
    public DateTime PubishedDate { get; set; }

    public string Slug { get; set; }

    public string Title { get; set; }
}
