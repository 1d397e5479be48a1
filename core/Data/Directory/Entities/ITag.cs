using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Entities;

public interface ITag : IDirectoryEntity, IParentedEntity
{
    GuidString ComponentGuid { get; set; }

    GuidString? CultureGuid { get; set; }

    string Description { get; set; }

    string Name { get; set; }

    string Notes { get; set; }

    GuidString? ParentGuid { get; set; }

    int Sequence { get; set; }

    string Synonyms { get; set; }

    GuidString TagSetGuid { get; set; }
}
