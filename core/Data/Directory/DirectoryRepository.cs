using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Utils;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;

namespace ElviLor.Data.Directory;

/// <summary>The repository of a kind of directory record, with its parameter values.</summary>
public class DirectoryRepository<T, TEntity> : Repository<T, TEntity>, IDirectoryRepository<T>
    where T : class, IDirectoryEntity
    where TEntity : class, T, new()
{
    public DirectoryRepository(DbContext context) : base(context)
    {
    }

    /// <summary>
    /// Writes the value of each definition that has one, as text for strings and bools and as
    /// JSON otherwise, and commits; nothing is written while a required parameter has no value.
    /// </summary>
    public void SaveParameters(T entity, List<IObjectParameterDefinition> definitions, Dictionary<string, object> values)
    {
        definitions.CheckRequired(values);
        var parameters = Context.Set<Model.ObjectParameter>();
        foreach (var definition in definitions)
        {
            if (!values.TryGetValue(definition.ParameterName, out var value))
                continue;
            var parameter = parameters.FirstOrDefault(x => x.ObjectGuid == entity.Guid && x.ParameterDefinitionGuid == definition.Guid);
            if (parameter == null)
            {
                parameter = new Model.ObjectParameter { ObjectGuid = entity.Guid, ParameterDefinitionGuid = definition.Guid };
                parameters.Add(parameter);
            }
            parameter.ParameterValue = value is string or bool
                ? value.ToString()
                : JsonConvert.SerializeObject(value, JsonUtils.GetRoundTripSettings());
        }
        Context.SaveChanges();
    }
}
