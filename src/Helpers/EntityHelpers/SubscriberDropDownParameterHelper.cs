/*
 * Builds the subscriber drop-down from every subscriber record in the directory context, with the
 * Guid string as key and the name as label, ordered by name.
 */
using System.Collections.Generic;
using System.Linq;
using ElviLor.Abstractions.Managers;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;

namespace ElviLor.Web.Helpers.EntityHelpers;

public class SubscriberDropDownParameterHelper : LookupDropDownParameterHelper
{
    public override List<KeyValuePair<string, string>> Data
    {
        get
        {
            // Each pair is built from x.Guid and x.Name alone, so the list carries no other
            // subscriber fields.
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
                .GetManager()
                .GetFeature<IDirectoryCarbonFeature>()
                .GetContext()
                .SubscriberRepository
                .ToList()
                .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name))
                .OrderBy(x => x.Value)
                .ToList();
        }
    }
}
