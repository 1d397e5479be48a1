/*
 * Builds drop-down options for countries from the directory context, labelling each GUID-keyed
 * entry with the country name followed by its two-letter code in brackets.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.Helpers.EntityHelpers;

public class CountryDropDownParameterHelper
    : LookupDropDownParameterHelper
{
    /// <summary>
    /// The label is Name + " (" + IsoCode2 + ")", for example "France (FR)"; sorting on this label
    /// puts the name first, so the code only matters when names are equal.
    /// </summary>
    public override List<KeyValuePair<string, string>> Data =>
        (BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
            .GetFeature<IDirectoryCarbonFeature>()
            .GetContext()
            .CountryRepository.ToList()
            .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name + " (" + x.IsoCode2 + ")"))
            .OrderBy(x => x.Value)
            .ToList());
}
