namespace ElviLor.Solution;

/// <summary>The menu of a solution workspace: groups of items.</summary>
public interface ISolutionMenuModel
{
    List<ISolutionMenuGroupModel> MenuGroups { get; set; }
}
