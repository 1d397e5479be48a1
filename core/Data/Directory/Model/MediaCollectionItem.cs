/*
 * One item in a media collection, such as a file reference or a URL with alt text and caption. It
 * is ordered by Sequence and tracks its own rating and views.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Enums;

namespace ElviLor.Data.Directory.Model;

public class MediaCollectionItem : NamedDirectoryRecord, IMediaCollectionItem
{
    public string? AltText { get; set; }

    public string? Caption { get; set; }

    public GuidString? FileGuid { get; set; }

    public MediaCollectionItemType ItemType { get; set; }

    /// <summary>
    /// GetItemsForCollection selects items by this Guid exactly, then filters on Name and Caption.
    /// </summary>
    public GuidString MediaCollectionGuid { get; set; }

    public decimal Rating { get; set; }

    public int Sequence { get; set; }

    public string? Url { get; set; }

    public int ViewCount { get; set; }
}
