/*
 * Builds drop-down options for cultures, keyed by the GUID string and labelled with the culture
 * name plus its two-letter code in brackets.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.Helpers.EntityHelpers;

public class CultureDropDownParameterHelper
    : LookupDropDownParameterHelper
{
    /// <summary>
    /// The label is sorted as a whole string, so two cultures with the same name are ordered by the
    /// bracketed code that follows; each read queries the repository again.
    /// </summary>
    public override List<KeyValuePair<string, string>> Data =>
        (BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
            .GetFeature<IDirectoryCarbonFeature>()
            .GetContext()
            .CultureRepository.ToList()
            .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name + " (" + x.Iso2Code + ")"))
            .OrderBy(x => x.Value)
            .ToList());
}
