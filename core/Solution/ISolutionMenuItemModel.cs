using ElviLor.Abstractions.Types;
using ElviLor.Enums;

namespace ElviLor.Solution;

/// <summary>An entry of a solution menu: the item component it adds and what that component allows.</summary>
public interface ISolutionMenuItemModel
{
    GuidString ComponentGuid { get; set; }

    string Text { get; set; }

    SolutionItemType ItemType { get; set; }

    bool CanAdd { get; set; }

    bool CanDelete { get; set; }

    List<string> Classes { get; set; }

    List<ISolutionMenuGroupModel> Children { get; set; }

    bool HasChildren { get; }
}
