/*
 * Adds the enabled flag and the entity's source to directory models. ToModel copies the flag and
 * resolves the source guid through a lock-guarded static cache that falls back to the directory
 * feature's source repository. It sets the source name and guid string, then runs
 * BaseDirectoryDTO's name, description and notes mapping. BaseComponentDTO calls this after its
 * own component lookup, so for component models the component is resolved first.
 */
namespace ElviLor.Web.Models.Entities.Base;

using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Features.Directory;
using Data.Directory.Entities;
using Data.Directory.Entities.Base;
using ViewModel.Attributes.Grid;

public class BaseEntityDirectoryDTO<TEntity> : BaseDirectoryDTO<TEntity>
    where TEntity : INamed, IDirectoryEntity, IEnabled
{
    /// <summary>
    /// Static per entity type, so sources stay cached for the process lifetime with no expiry;
    /// mapping accesses it under a lock.
    /// </summary>
    private static Dictionary<GuidString, ISource>? s_sourceCache;
    private static readonly object s_sourceCacheLock = new object();
    public static Dictionary<GuidString, ISource> SourceCache => s_sourceCache ??= new Dictionary<GuidString, ISource>();

    [GridColumn(2, "Enabled", Width = 50)]
    [GridSourceColumn("string")]
	public virtual bool EnabledFlag { get { return base.Get<bool>("EnabledFlag"); } set { base.Set(value, "EnabledFlag"); } } 

    public string? Source { get { return base.Get<string?>("Source"); } set { base.Set(value, "Source"); } }
    [GridColumn(4, "Source", Width = 150)]
    [GridSourceColumn("string")]
    [ListOfValuesColumn(2, "Source", Width = 150)]
	public virtual string? SourceName { get { return base.Get<string?>("SourceName"); } set { base.Set(value, "SourceName"); } }

    public override void ToModel(TEntity entity)
    {

        EnabledFlag = entity.EnabledFlag;

        ISource? source;
        lock (s_sourceCacheLock)
        {
            // A hit skips the repository. A miss that finds nothing caches nothing, so that guid
            // is looked up again the next time.
            if (SourceCache.ContainsKey(entity.SourceGuid))
            {
                source = SourceCache[entity.SourceGuid];
            }
            else
            {
                source = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SourceRepository
                    .Find(entity.SourceGuid);
                if (source != null)
                {
                    SourceCache.Add(source.Guid, source);
                }
            }
        }

        SourceName = source?.Name;
        // SourceName is null whenever no source was found. Source is null only for an empty guid,
        // so an unresolved guid still shows as a string.
        Source = entity.SourceGuid.IsEmpty ? null : entity.SourceGuid.ToString();
        base.ToModel(entity);
    }
}
