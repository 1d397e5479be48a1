/*
 * Creates component instances from the class names stored on component registrations and fills
 * their properties from the parameter values stored for a directory entity.
 * ActivateDirectoryComponent first activates through ActivateComponentByGuid, then matches each
 * stored parameter to its definition to find the property name.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Components;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Extensions;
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
        // Returns null when there is no registration, when it is not a Model.Component, or when it
        // has no class name.
        if (context.ComponentRepository.Find(componentGuid) is not Data.Directory.Model.Component { ClassName: { } className })
            return null;
        // Type.GetType needs an assembly-qualified name for types outside this assembly and the
        // core library.
        var type = Type.GetType(className) ?? throw new TypeLoadException($"The class {className} of component {componentGuid} cannot be loaded.");
        // The class needs a public parameterless constructor and must implement ICarbonComponent,
        // or this throws.
        return (ICarbonComponent)Activator.CreateInstance(type);
    }

    /// <summary>The entity's component, with each of the entity's parameter values set on the property of its name.</summary>
    public ICarbonComponent ActivateDirectoryComponent(IDirectoryComponent entity)
    {
        var component = ActivateComponentByGuid(entity.ComponentGuid);
        if (component == null)
            return null;
        using var context = _directory.GetContext();
        // Definitions belong to the component, keyed by its Guid as text; values belong to the
        // entity, keyed by its Guid.
        var definitions = context.ObjectParameterDefinitionRepository.Where(x => x.ObjectGuid == entity.ComponentGuid.ToString()).ToList();
        foreach (var parameter in context.ObjectParameterRepository.Where(x => x.ObjectGuid == entity.Guid))
        {
            var name = definitions.FirstOrDefault(x => x.Guid == parameter.ParameterDefinitionGuid)?.ParameterName;
            var property = name == null ? null : component.GetType().GetProperty(name);
            // A parameter is skipped when it has no definition, no matching writable property, or
            // no value.
            if (property?.CanWrite == true && parameter.ParameterValue != null)
                property.SetValue(component, parameter.ParameterValue.ConvertToType(property.PropertyType));
        }
        return component;
    }
}
