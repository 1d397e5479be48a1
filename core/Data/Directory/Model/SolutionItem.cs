/*
 * One entry in a solution: a named component of a given item type. It belongs to a solution by
 * Guid and can nest under a parent entry with an optional order.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Enums;

namespace ElviLor.Data.Directory.Model;

public class SolutionItem : Record, ISolutionItem
{
    public GuidString ComponentGuid { get; set; }

    public SolutionItemType ItemType { get; set; }

    public string Name { get; set; }

    public GuidString? ParentGuid { get; set; }

    public int? Sequence { get; set; }

    public GuidString SolutionGuid { get; set; }
}
