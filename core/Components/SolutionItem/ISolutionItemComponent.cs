using ElviLor.Enums;

namespace ElviLor.Components.SolutionItem;

/// <summary>A kind of solution item: whether it can be added and deleted, and whether it is a file or a module.</summary>
public interface ISolutionItemComponent : ICarbonComponent
{
    bool CanAdd { get; }

    bool CanDelete { get; }

    SolutionItemType ItemType { get; }
}
