using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Services.Base;

/// <summary>The repository of a kind of directory record, which also stores the record's parameter values.</summary>
public interface IDirectoryRepository<T> : IRepository<T> where T : class, IDirectoryEntity
{
    /// <summary>Writes each value under its definition for the entity, and commits them.</summary>
    void SaveParameters(T entity, List<IObjectParameterDefinition> definitions, Dictionary<string, object> values);
}
