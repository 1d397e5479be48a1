using ElviLor.Data.Directory.Services.Base;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Services;

public interface IComponentRepository : IDirectoryRepository<IComponent>
{
}
