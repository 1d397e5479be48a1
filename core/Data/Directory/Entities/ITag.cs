/*
 * Declares a tag within a tag set, linked to a component, an optional culture and an optional
 * parent tag, with a sequence and a synonyms string.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Entities;

public interface ITag : INamedDirectoryEntity, IParentedEntity
{
    GuidString ComponentGuid { get; set; }

    GuidString? CultureGuid { get; set; }

    /// <summary>
    /// The new members hide inherited ones of the same name, so calls through ITag bind to these
    /// settable properties.
    /// </summary>
    new string Description { get; set; }

    new string Name { get; set; }

    new string Notes { get; set; }

    new GuidString? ParentGuid { get; set; }

    int Sequence { get; set; }

    string Synonyms { get; set; }

    GuidString TagSetGuid { get; set; }
}
