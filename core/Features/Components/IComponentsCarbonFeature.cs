using ElviLor.Abstractions.Types;
using ElviLor.Components;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Features.Components;

/// <summary>Activates the component classes registered in the directory.</summary>
public interface IComponentsCarbonFeature
{
    /// <summary>A new instance of the class registered under the component's Guid, or null.</summary>
    ICarbonComponent ActivateComponentByGuid(GuidString componentGuid);

    /// <summary>The component that does the entity's work, set up with the entity's parameters.</summary>
    ICarbonComponent ActivateDirectoryComponent(IDirectoryComponent entity);
}
