using ElviLor.Data.Directory.Services.Base;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Services;

public interface IComponentRepository : IDirectoryRepository<IComponent>
{
    /// <summary>The components registered as that component type, or whose class implements it.</summary>
    IEnumerable<IComponent> GetByComponentType(Type componentInterface);
}
