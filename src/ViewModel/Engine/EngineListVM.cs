/*
 * Abstract list base for directory entities that sets Refresh on PostLoad. GetItems returns an
 * empty list and GetContext returns null, so data comes only from overrides.
 */
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base.List;
using System.Threading.Tasks;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Data.Directory.Services.Base;

namespace ElviLor.Web.ViewModel.Engine;

public abstract class EngineListVM<TEntity> : BaseListVM
    where TEntity : class, IDirectoryEntity
{
    public override Task PostLoad()
    {
        Refresh = true;
        return Task.CompletedTask;
    }

    public virtual IDirectoryRepository<TEntity> GetContext()
    {
        return default;
    }

    public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
    {
        return new List<ListItemModel<GuidString, string>>();
    }
}
