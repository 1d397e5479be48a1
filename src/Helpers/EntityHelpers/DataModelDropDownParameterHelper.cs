/*
 * Builds drop-down options for data models from the directory context, pairing each record's GUID
 * string with its name and sorting by that name.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.Helpers.EntityHelpers;

public class DataModelDropDownParameterHelper
    : LookupDropDownParameterHelper
{
    /// <summary>
    /// An empty repository produces an empty list, not null; equal names keep repository order
    /// because OrderBy is a stable sort.
    /// </summary>
    public override List<KeyValuePair<string, string>> Data =>
        (BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
            .GetFeature<IDirectoryCarbonFeature>()
            .GetContext()
            .DataModelRepository.ToList()
            .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name))
            .OrderBy(x => x.Value)
            .ToList());
}
