using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Services;

public interface ISolutionItemRepository : IRepository<ISolutionItem>
{
    /// <summary>Numbers the items under each parent of each solution 1, 2, 3... in their current order, and commits.</summary>
    void ResequenceItems();

    /// <summary>Stores the arguments that name parameters of the item's component, and commits.</summary>
    void SaveParameters(ISolutionItem solutionItem, IDictionary<string, object> arguments);
}
