using ElviLor.Data.Directory.Entities;
using ElviLor.Solution;

namespace ElviLor.Components.Solution;

/// <summary>The work of a solution: its menu, its catalogue of objects, and opening and deleting its items.</summary>
public interface ISolutionComponent : ICarbonComponent
{
    ISolutionMenuModel LoadSolutionMenu();

    IEnumerable<ISolutionObjectModel> LoadSolutionObjects();

    ISolutionDetailModel LoadSolutionDetail(ISolutionItem solutionItem);

    ISolutionDetailModel UpdateFromComponent(ISolutionDetailModel solutionDetail);

    bool DeleteSolutionItem(ISolutionItem solutionItem);
}
