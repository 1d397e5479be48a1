using ElviLor.Abstractions.Types;

namespace ElviLor.Abstractions;

/// <summary>
/// The records of one kind in a unit of work. Enumerating it reads every row, so LINQ written on
/// the repository runs in memory; GetAll is a query that goes to the database. Add, Update and
/// Remove stage a change and Save commits it.
/// </summary>
public interface IRepository<T> : IEnumerable<T> where T : class
{
    T Create();

    T Find(GuidString guid);

    IQueryable<T> GetAll();

    void Add(T entity);

    void Update(T entity);

    void Remove(T entity);

    /// <summary>Stages the removal of the record with that Guid, when there is one.</summary>
    void Remove(GuidString guid);

    /// <summary>Tracks a record read elsewhere as unchanged, so a later change or removal applies to it.</summary>
    void Attach(T entity);

    void Save();
}
