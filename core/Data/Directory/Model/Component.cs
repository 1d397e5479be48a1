using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

/// <summary>
/// A registered component: ComponentType is the full name of the component interface it serves,
/// ClassName the class that the components feature activates for it.
/// </summary>
public class Component : NamedDirectoryRecord, IComponent
{
    public string ComponentType { get; set; }

    public string DisplayName { get; set; }

    public string ClassName { get; set; }
}
