/*
 * Builds drop-down options for documents from the directory context's document repository, giving
 * each entry its GUID string as key and its name as label.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.Helpers.EntityHelpers;

public class DocumentDropDownParameterHelper
    : LookupDropDownParameterHelper
{
    /// <summary>
    /// The list is rebuilt on every get, so new or removed documents show up on the next read
    /// without any cache needing to be cleared.
    /// </summary>
    public override List<KeyValuePair<string, string>> Data =>
        (BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
            .GetFeature<IDirectoryCarbonFeature>()
            .GetContext()
            .DocumentRepository.ToList()
            .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name))
            .OrderBy(x => x.Value)
            .ToList());
}
