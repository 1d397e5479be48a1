/*
 * Declares a directory component for a media collection with a caption, a view count, a
 * last-viewed date and a decimal rating.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Entities;

public interface IMediaCollection : IDirectoryComponent
{
    string Caption { get; set; }

    int ViewCount { get; set; }

    DateTime? LastViewedDate { get; set; }

    decimal Rating { get; set; }
}
