/*
 * Reads a record's parameters from the directory, joining each stored value to its definition to
 * find its name. A directory context is opened for each call and disposed before the method
 * returns.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;

namespace ElviLor.Data.Directory.Entities;

public static class EntityParameterExtensions
{
    /// <summary>The record's stored parameter values by parameter name, as the text they are stored in.</summary>
    public static IDictionary<string, object> GetParametersAsDictionary(this IEntity entity)
    {
        using var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext();
        // All definitions are loaded once and matched in memory. Values whose definition is
        // missing are dropped, and two values under the same parameter name make ToDictionary
        // throw.
        var definitions = context.ObjectParameterDefinitionRepository.ToList();
        return context.ObjectParameterRepository.Where(x => x.ObjectGuid == entity.Guid)
            .Select(x => (Definition: definitions.FirstOrDefault(d => d.Guid == x.ParameterDefinitionGuid), x.ParameterValue))
            .Where(x => x.Definition != null)
            .ToDictionary(x => x.Definition.ParameterName, x => (object)x.ParameterValue);
    }
}
