/*
 * Gets solution item components by having the components feature activate them.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Components.SolutionItem;
using ElviLor.Features.Components;

namespace ElviLor.Features.Solution;

/// <summary>Activates solution item components through the components feature.</summary>
public class SolutionCarbonFeature : ISolutionCarbonFeature
{
    private readonly IComponentsCarbonFeature _components;

    public SolutionCarbonFeature(IComponentsCarbonFeature components)
    {
        _components = components;
    }

    /// <summary>
    /// Returns null both when nothing is registered and when the component is not an
    /// ISolutionItemComponent; load failures still throw.
    /// </summary>
    public ISolutionItemComponent GetSolutionItemComponent(GuidString componentGuid) =>
        _components.ActivateComponentByGuid(componentGuid) as ISolutionItemComponent;
}
