/*
 * Builds drop-down options for clusters from the directory context's cluster repository, keyed by
 * the GUID string and labelled with the cluster name.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.Helpers.EntityHelpers;

public class ClusterDropDownParameterHelper
    : LookupDropDownParameterHelper
{
    /// <summary>
    /// Re-evaluated on every get, so results follow the current repository contents; sorting uses
    /// the default string comparer, and duplicate names stay as separate entries.
    /// </summary>
    public override List<KeyValuePair<string, string>> Data =>
        (BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
            .GetFeature<IDirectoryCarbonFeature>()
            .GetContext()
            .ClusterRepository.ToList()
            .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name))
            .OrderBy(x => x.Value)
            .ToList());
}
