/*
 * Builds drop-down options from every publisher record in the directory context, with the Guid
 * string as key and the name as value, sorted by name.
 */
using System.Collections.Generic;
using System.Linq;
using ElviLor.Abstractions.Managers;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;

namespace ElviLor.Web.Helpers.EntityHelpers;

public class PublisherDropDownParameterHelper : LookupDropDownParameterHelper
{
    public override List<KeyValuePair<string, string>> Data
    {
        get
        {
            // Nothing is cached, so each read of Data reloads all publisher records and sorts them
            // again in memory.
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
                .GetManager()
                .GetFeature<IDirectoryCarbonFeature>()
                .GetContext()
                .PublisherRepository
                .ToList()
                .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name))
                .OrderBy(x => x.Value)
                .ToList();
        }
    }
}
