namespace ElviLor.Solution;

/// <summary>A group of a solution menu.</summary>
public interface ISolutionMenuGroupModel
{
    List<ISolutionMenuItemModel> MenuItems { get; set; }
}
