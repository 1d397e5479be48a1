/*
 * Implements IBlog as a ComponentRecord with plain auto-properties for the URLs, the public and
 * secure flags, and an optional parent blog.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class Blog : ComponentRecord, IBlog
{
    public string BlogImageUrl { get; set; }

    public string BlogUrl { get; set; }

    public bool IsPublic { get; set; }

    public bool IsSecure { get; set; }

    public GuidString? ParentBlogGuid { get; set; }
}
