using ElviLor.Abstractions.Types;
using ElviLor.Enums;
using ElviLor.Solution;

namespace ElviLor.Components.Solution;

/// <summary>The menu of a solution as the solution component builds it.</summary>
public class SolutionMenu : ISolutionMenuModel
{
    public List<ISolutionMenuGroupModel> MenuGroups { get; set; } = new();
}

/// <summary>A group of the solution menu.</summary>
public class SolutionMenuGroup : ISolutionMenuGroupModel
{
    public List<ISolutionMenuItemModel> MenuItems { get; set; } = new();
}

/// <summary>An entry of the solution menu: a registered kind of solution item.</summary>
public class SolutionMenuItem : ISolutionMenuItemModel
{
    public GuidString ComponentGuid { get; set; }

    public string Text { get; set; }

    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public SolutionItemType ItemType { get; set; }

    public bool CanAdd { get; set; }

    public bool CanDelete { get; set; }

    public List<string> Classes { get; set; } = new();

    public List<ISolutionMenuGroupModel> Children { get; set; } = new();

    public bool HasChildren => Children.Count > 0;
}
