/*
 * Builds drop-down options for components by loading the directory context's component repository
 * and pairing each record's GUID string with its name, ordered by that name.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.Helpers.EntityHelpers;

public class ComponentDropDownParameterHelper
    : LookupDropDownParameterHelper
{
    /// <summary>
    /// The GUID string is the value to store, and the name is only display text; because OrderBy is
    /// stable, entries with equal names keep the order the repository returned.
    /// </summary>
    public override List<KeyValuePair<string, string>> Data =>
        (BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
            .GetFeature<IDirectoryCarbonFeature>()
            .GetContext()
            .ComponentRepository.ToList()
            .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name))
            .OrderBy(x => x.Value)
            .ToList());
}
