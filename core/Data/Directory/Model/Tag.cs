/*
 * A named tag in a tag set, attached to a component. It has optional culture and parent tag Guids,
 * a sequence number and a Synonyms string.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class Tag : NamedDirectoryRecord, ITag
{
    public GuidString ComponentGuid { get; set; }

    public GuidString? CultureGuid { get; set; }

    public GuidString? ParentGuid { get; set; }

    public int Sequence { get; set; }

    public string Synonyms { get; set; }

    public GuidString TagSetGuid { get; set; }
}
