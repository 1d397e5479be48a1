/*
 * Repository of components over an EF Core DbContext that can also list components by the
 * interface they implement.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class ComponentRepository : DirectoryRepository<IComponent, Model.Component>, IComponentRepository
{
    public ComponentRepository(DbContext context) : base(context)
    {
    }

    /// <summary>
    /// A component matches when ComponentType equals the interface's full name, or when it is a
    /// Model.Component whose ClassName resolves through Type.GetType to a type assignable to the
    /// interface. For example, a row with a different ComponentType still matches IDataHub if its
    /// class implements IDataHub. A name that resolves to no type never matches. ToList returns a
    /// fixed list.
    /// </summary>
    public IEnumerable<IComponent> GetByComponentType(Type componentInterface) => this
        .Where(x => x.ComponentType == componentInterface.FullName
            || (x is Model.Component { ClassName: { } name } && Type.GetType(name) is { } type && componentInterface.IsAssignableFrom(type)))
        .ToList();
}
