/*
 * Builds the choices for a person drop-down. Unlike the sibling helpers, both the key and the
 * shown value of each pair are the person's Guid text, so the ordering is by Guid string.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Components.Web.Helpers.ResponseHelpers.Helpers.ParameterValueHelpers;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.Helpers.EntityHelpers;

public class PersonDropDownParameterHelper : LookupDropDownParameterHelper
{
    /// <summary>
    /// The value is Guid.ToString() here, not a name, so OrderBy sorts the Guid strings
    /// alphabetically and the list carries no readable label.
    /// </summary>
    public override List<KeyValuePair<string, string>> Data => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
        .GetManager()
        .GetFeature<IDirectoryCarbonFeature>()
        .GetContext()
        .PersonRepository
        .ToList()
        .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Guid.ToString()))
        .OrderBy(x => x.Value)
        .ToList();
}
