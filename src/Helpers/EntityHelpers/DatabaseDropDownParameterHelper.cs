/*
 * Builds drop-down options for databases from the directory context's database connection
 * repository, keyed by the connection's GUID string and labelled with its name.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.Helpers.EntityHelpers;

public class DatabaseDropDownParameterHelper
    : LookupDropDownParameterHelper
{
    /// <summary>
    /// Reads DatabaseConnectionRepository, so each option is a stored connection record, not a
    /// database found on a server; options are sorted by name.
    /// </summary>
    public override List<KeyValuePair<string, string>> Data =>
        (BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
            .GetFeature<IDirectoryCarbonFeature>()
            .GetContext()
            .DatabaseConnectionRepository.ToList()
            .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name))
            .OrderBy(x => x.Value)
            .ToList());
}
