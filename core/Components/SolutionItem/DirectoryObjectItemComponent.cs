using ElviLor.Enums;

namespace ElviLor.Components.SolutionItem;

/// <summary>A solution item that links an existing directory object: a file that can be added and deleted.</summary>
public class DirectoryObjectItemComponent : ISolutionItemComponent
{
    public bool CanAdd => true;

    public bool CanDelete => true;

    public SolutionItemType ItemType => SolutionItemType.File;
}
