/*
 * Keeps solution items numbered in order among their siblings, and writes one item's component
 * parameter values. Each method commits through the shared context.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Utils;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElviLor.Data.Directory.Repositories;

public class SolutionItemRepository : Repository<ISolutionItem, Model.SolutionItem>, ISolutionItemRepository
{
    public SolutionItemRepository(DbContext context) : base(context)
    {
    }

    public void ResequenceItems()
    {
        // Siblings share a solution and a parent, and each group is numbered on its own.
        foreach (var siblings in this.GroupBy(x => (x.SolutionGuid, x.ParentGuid)))
        {
            var sequence = 1;
            // Renumbers from 1 in the current order, with null counting as 0, so sequences 5,
            // null, 2 become 3, 1, 2.
            foreach (var item in siblings.OrderBy(x => x.Sequence ?? 0))
                item.Sequence = sequence++;
        }
        Context.SaveChanges();
    }

    public void SaveParameters(ISolutionItem solutionItem, IDictionary<string, object> arguments)
    {
        var componentGuid = solutionItem.ComponentGuid.ToString();
        var parameters = Context.Set<Model.ObjectParameter>();
        // Definitions are keyed by the component Guid as text. Only those whose ParameterName is a
        // key of arguments are written, so missing keys keep their stored values.
        foreach (var definition in Context.Set<Model.ObjectParameterDefinition>().Where(x => x.ObjectGuid == componentGuid).ToList())
        {
            if (!arguments.TryGetValue(definition.ParameterName, out var value))
                continue;
            // An item holds at most one parameter per definition: an existing one is updated,
            // otherwise a new one is added.
            var parameter = parameters.FirstOrDefault(x => x.ObjectGuid == solutionItem.Guid && x.ParameterDefinitionGuid == definition.Guid);
            if (parameter == null)
            {
                parameter = new Model.ObjectParameter { ObjectGuid = solutionItem.Guid, ParameterDefinitionGuid = definition.Guid };
                parameters.Add(parameter);
            }
            // Strings, bools and JValues are stored as their ToString text (true gives "True"), a
            // GuidString as its text, null as null, and anything else as JSON with the round-trip
            // settings.
            parameter.ParameterValue = value switch
            {
                null => null,
                string or bool or JValue => value.ToString(),
                Abstractions.Types.GuidString guid => guid.ToString(),
                _ => JsonConvert.SerializeObject(value, JsonUtils.GetRoundTripSettings()),
            };
        }
        Context.SaveChanges();
    }
}
