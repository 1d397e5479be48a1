using ElviLor.Abstractions.Types;
using ElviLor.Enums;

namespace ElviLor.Solution;

/// <summary>An item of a solution's tree as the client sends and receives it.</summary>
public interface ISolutionItemModel
{
    GuidString? SolutionItemGuid { get; set; }

    GuidString? ParentSolutionItemGuid { get; set; }

    GuidString ComponentGuid { get; set; }

    int? Sequence { get; set; }

    SolutionItemType ItemType { get; set; }

    string Text { get; set; }
}
