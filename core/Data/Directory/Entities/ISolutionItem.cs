/*
 * Declares an entry that places one component, by guid, into a solution, with an item type, a
 * name, a sequence and an optional parent for nesting.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Enums;

namespace ElviLor.Data.Directory.Entities;

public interface ISolutionItem : IEntity, IParentedEntity
{
    GuidString ComponentGuid { get; set; }

    SolutionItemType ItemType { get; set; }

    string Name { get; set; }

    GuidString? ParentGuid { get; set; }

    int? Sequence { get; set; }

    GuidString SolutionGuid { get; set; }
}
