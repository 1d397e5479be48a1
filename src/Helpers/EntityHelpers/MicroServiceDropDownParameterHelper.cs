/*
 * Builds the choices for a microservice drop-down. Every microservice becomes a pair of its Guid
 * string and its Name, and the pairs are ordered alphabetically by name for display.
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

public class MicroServiceDropDownParameterHelper : LookupDropDownParameterHelper
{
    /// <summary>
    /// ToList materialises the repository before Select runs. The final ToList gives callers a new
    /// list on each read, and an empty repository gives none.
    /// </summary>
    public override List<KeyValuePair<string, string>> Data => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
        .GetManager()
        .GetFeature<IDirectoryCarbonFeature>()
        .GetContext()
        .MicroServiceRepository
        .ToList()
        .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name))
        .OrderBy(x => x.Value)
        .ToList();
}
