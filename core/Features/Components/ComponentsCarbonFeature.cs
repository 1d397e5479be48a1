using ElviLor.Abstractions.Types;
using ElviLor.Components;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Features.Directory;

namespace ElviLor.Features.Components;

/// <summary>Activates the class that a component registration names.</summary>
public class ComponentsCarbonFeature : IComponentsCarbonFeature
{
    private readonly IDirectoryCarbonFeature _directory;

    public ComponentsCarbonFeature(IDirectoryCarbonFeature directory)
    {
        _directory = directory;
    }

    public ICarbonComponent ActivateComponentByGuid(GuidString componentGuid)
    {
        using var context = _directory.GetContext();
        if (context.ComponentRepository.Find(componentGuid) is not Data.Directory.Model.Component { ClassName: { } className })
            return null;
        var type = Type.GetType(className) ?? throw new TypeLoadException($"The class {className} of component {componentGuid} cannot be loaded.");
        return (ICarbonComponent)Activator.CreateInstance(type);
    }

    public ICarbonComponent ActivateDirectoryComponent(IDirectoryComponent entity) => ActivateComponentByGuid(entity.ComponentGuid);
}
