using System.Collections;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data;

/// <summary>
/// The repository of one EF entity class, seen through its interface. Enumerating it loads the
/// rows, so LINQ on the repository runs in memory; GetAll stays a database query.
/// </summary>
public class Repository<T, TEntity> : IRepository<T>
    where T : class
    where TEntity : class, T, new()
{
    protected readonly DbContext Context;

    public Repository(DbContext context) => Context = context;

    protected DbSet<TEntity> Set => Context.Set<TEntity>();

    public virtual T Create() => new TEntity();

    public virtual T Find(GuidString guid) => Set.Find(guid);

    public IQueryable<T> GetAll() => Set;

    public virtual void Add(T entity) => Set.Add((TEntity)entity);

    /// <summary>Stages the record's values; a copy of it that the unit of work already tracks takes them.</summary>
    public virtual void Update(T entity)
    {
        if (TrackedCopy(entity) is { } tracked)
            Context.Entry(tracked).CurrentValues.SetValues(entity);
        else
            Set.Update((TEntity)entity);
    }

    public virtual void Remove(T entity) => Set.Remove(TrackedCopy(entity) ?? (TEntity)entity);

    public void Remove(GuidString guid)
    {
        if (Set.Find(guid) is { } entity)
            Set.Remove(entity);
    }

    public void Attach(T entity)
    {
        if (TrackedCopy(entity) is null)
            Set.Attach((TEntity)entity);
    }

    public virtual void Save() => Context.SaveChanges();

    /// <summary>Every row, with the records of its navigations, so they are there without a Join.</summary>
    /// <summary>Another instance of the same record that the unit of work tracks already, if any.</summary>
    private TEntity TrackedCopy(T entity)
    {
        var key = Context.Model.FindEntityType(typeof(TEntity)).FindPrimaryKey().Properties[0].PropertyInfo;
        var value = key.GetValue(entity);
        return Set.Local.FirstOrDefault(x => !ReferenceEquals(x, entity) && Equals(key.GetValue(x), value));
    }

    public virtual IEnumerator<T> GetEnumerator()
    {
        IQueryable<TEntity> rows = Set;
        foreach (var navigation in Context.Model.FindEntityType(typeof(TEntity))?.GetNavigations() ?? Enumerable.Empty<Microsoft.EntityFrameworkCore.Metadata.INavigation>())
            rows = rows.Include(navigation.Name);
        return rows.AsEnumerable().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
