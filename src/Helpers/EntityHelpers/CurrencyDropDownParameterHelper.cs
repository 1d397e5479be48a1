/*
 * Builds drop-down options for currencies, pairing each currency's GUID string with its name
 * followed by a space and its symbol, ordered by that text.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.Helpers.EntityHelpers;

public class CurrencyDropDownParameterHelper
    : LookupDropDownParameterHelper
{
    /// <summary>
    /// A label such as "Euro €" is sorted as one string, so the symbol only decides the order
    /// between currencies whose names are equal.
    /// </summary>
    public override List<KeyValuePair<string, string>> Data =>
        (BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
            .GetFeature<IDirectoryCarbonFeature>()
            .GetContext()
            .CurrencyRepository.ToList()
            .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name + " " + x.Symbol))
            .OrderBy(x => x.Value)
            .ToList());
}
