/*
 * Declares a directory component with blog and image URLs, public and secure flags, and an
 * optional parent blog guid.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Entities;

public interface IBlog : IDirectoryComponent
{
    string BlogImageUrl { get; set; }

    string BlogUrl { get; set; }

    bool IsPublic { get; set; }

    bool IsSecure { get; set; }

    GuidString? ParentBlogGuid { get; set; }
}
