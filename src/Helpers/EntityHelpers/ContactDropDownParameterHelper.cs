/*
 * Builds drop-down options for contacts by pairing each contact's GUID string with a label made
 * from the first name, a space and the last name.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.Helpers.EntityHelpers;

public class ContactDropDownParameterHelper
    : LookupDropDownParameterHelper
{
    /// <summary>
    /// The label starts with the first name, so sorting groups contacts by first name. A null part
    /// becomes empty in C# concatenation: "Ann" with a null last name gives "Ann ".
    /// </summary>
    public override List<KeyValuePair<string, string>> Data =>
        (BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
            .GetFeature<IDirectoryCarbonFeature>()
            .GetContext()
            .ContactRepository.ToList()
            .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.FirstName + " " + x.LastName))
            .OrderBy(x => x.Value)
            .ToList());
}
