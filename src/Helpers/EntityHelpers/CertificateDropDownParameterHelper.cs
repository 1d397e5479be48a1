/*
 * Builds drop-down options for certificates by reading the directory context's certificate
 * repository and turning each record into a GUID-string key paired with its name, sorted by name.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.Helpers.EntityHelpers;

public class CertificateDropDownParameterHelper
    : LookupDropDownParameterHelper
{
    /// <summary>
    /// The expression body reruns the whole query on every read, and ToList loads the repository
    /// into memory before projecting; OrderBy keeps equal names in repository order.
    /// </summary>
    public override List<KeyValuePair<string, string>> Data =>
        (BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
            .GetFeature<IDirectoryCarbonFeature>()
            .GetContext()
            .CertificateRepository.ToList()
            .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name))
            .OrderBy(x => x.Value)
            .ToList());
}
