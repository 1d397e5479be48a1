using ElviLor.Abstractions.Types;
using ElviLor.Components.SolutionItem;

namespace ElviLor.Features.Solution;

/// <summary>Solution support: the registered kinds of solution items.</summary>
public interface ISolutionCarbonFeature
{
    /// <summary>The solution item component registered under that Guid, or null.</summary>
    ISolutionItemComponent GetSolutionItemComponent(GuidString componentGuid);
}
