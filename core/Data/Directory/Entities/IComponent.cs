using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Entities;

/// <summary>A registered component: the full name of the component interface it serves and the class that does it.</summary>
public interface IComponent : INamed, IDirectoryEntity, IEnabled
{
    new string Name { get; set; }

    string ComponentType { get; set; }

    string DisplayName { get; set; }

    string ClassName { get; set; }
}
