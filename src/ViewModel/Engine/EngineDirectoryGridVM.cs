/*
 * Abstract grid over directory entities, reached through the repository a subclass returns from
 * GetContext. Entities reads all rows from that repository, and RemoveRecord deletes by guid
 * through it. The base GetContext returns null, so both rely on an override.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Models;
using ElviLor.Web.ViewModel.Base.Grid.DataTables;

namespace ElviLor.Web.ViewModel.Engine;

public abstract class EngineDirectoryGridVM<TModel, TEntity> : DataTablesGridVM<TModel, TEntity>
    where TModel : EntityModel<TEntity>, new()
    where TEntity : class, IDirectoryEntity, INamed
{
    public virtual IDirectoryRepository<TEntity> GetContext()
    {
        return default;
    }

    public override IQueryable<TEntity> Entities => GetContext().GetAll();

    /// <summary>
    /// Deletes the record with the given guid and saves; an unknown guid changes nothing, and an
    /// exception reaches the caller.
    /// </summary>
    public override void RemoveRecord(GuidString guid)
    {
        try
        {
            var context = GetContext();
            var repository = context as IDirectoryRepository<TEntity>;
            var entity = repository.FirstOrDefault(o => o.Guid == guid);
            if (entity is not null)
            {
                repository.Remove(entity);
                // Save runs only when an entity was found, so the removal and its commit happen
                // together.
                repository.Save();
            }
        }
        catch (Exception)
        {
            // A bare throw keeps the original stack trace.
            throw;
        }
    }
}
