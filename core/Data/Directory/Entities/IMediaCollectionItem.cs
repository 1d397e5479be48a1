/*
 * Declares one item in a media collection, linked by guid, with an item type, an optional file
 * guid or URL, alt text, caption, sequence, rating and view count.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Data.Directory.Enums;

namespace ElviLor.Data.Directory.Entities;

public interface IMediaCollectionItem : INamed, IDirectoryEntity
{
    string? AltText { get; set; }

    string? Caption { get; set; }

    GuidString? FileGuid { get; set; }

    MediaCollectionItemType ItemType { get; set; }

    GuidString MediaCollectionGuid { get; set; }

    /// <summary>
    /// The new modifier hides an inherited Name, so a call through IMediaCollectionItem binds to
    /// this settable property.
    /// </summary>
    new string Name { get; set; }

    decimal Rating { get; set; }

    int Sequence { get; set; }

    string? Url { get; set; }

    int ViewCount { get; set; }
}
