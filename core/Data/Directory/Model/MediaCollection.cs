/*
 * A media collection component with a caption, view count, last-viewed date and rating.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class MediaCollection : ComponentRecord, IMediaCollection
{
    public string Caption { get; set; }

    public int ViewCount { get; set; }

    public DateTime? LastViewedDate { get; set; }

    public decimal Rating { get; set; }
}
