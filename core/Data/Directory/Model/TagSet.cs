using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class TagSet : NamedDirectoryRecord, ITagSet
{
    public string Description { get; set; }

    public string Name { get; set; }

    public string Notes { get; set; }
}
