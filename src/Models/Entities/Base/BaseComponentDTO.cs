/*
 * Adds the owning component to directory entity models. ToModel finds the entity's component guid
 * in a static cache, or loads it from the directory feature's component repository on a miss. It
 * then sets the component's display name and guid string, and finally hands on to the base classes
 * for the source, enabled flag and name mapping. The cache is read and filled only inside the
 * lock.
 */
namespace ElviLor.Web.Models.Entities.Base;

using ElviLor.Abstractions.Types;
using ElviLor.Features.Directory;
using Data.Directory.Entities;
using Data.Directory.Entities.Base;
using ViewModel.Attributes.Grid;

public class BaseComponentDTO<TEntity> : BaseEntityDirectoryDTO<TEntity>
    where TEntity : IDirectoryComponent
{
    /// <summary>
    /// Static, so cached components are shared by all models of the same entity type for the
    /// process lifetime, with no expiry; mapping accesses it under a lock.
    /// </summary>
    private static Dictionary<GuidString, IComponent>? s_componentCache;
    private static readonly object s_componentCacheLock = new object();
    public static Dictionary<GuidString, IComponent> ComponentCache => s_componentCache ??= new Dictionary<GuidString, IComponent>();
    public string? Component { get { return base.Get<string?>("Component"); } set { base.Set(value, "Component"); } }
    [GridColumn(3, "Component", Width = 150)]
    [GridSourceColumn("string")]
    [ListOfValuesColumn(1, "Component", Width = 150)]
    public virtual string? ComponentName { get { return base.Get<string>("ComponentName"); } set { base.Set(value, "ComponentName"); } }

    public override void ToModel(TEntity entity)
    {
        IComponent? component;
        lock (s_componentCacheLock)
        {
            // Only components the repository finds are cached, so a guid it cannot resolve is
            // queried again on every mapping.
            if (ComponentCache.ContainsKey(entity.ComponentGuid))
            {
                component = ComponentCache[entity.ComponentGuid];
            }
            else
            {
                component = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ComponentRepository
                    .Find(entity.ComponentGuid);
                if (component != null)
                {
                    ComponentCache.Add(component.Guid, component);
                }
            }
        }

        ComponentName = component?.DisplayName;
        // An empty guid gives null instead of its string form, so the grid shows no component
        // value.
        Component = entity.ComponentGuid.IsEmpty ? null : entity.ComponentGuid.ToString();
        base.ToModel(entity);
    }
}
