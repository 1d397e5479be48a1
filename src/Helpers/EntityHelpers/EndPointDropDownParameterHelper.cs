/*
 * Builds the choices for an endpoint drop-down. Each stored endpoint becomes a pair whose key is
 * its Guid as text and whose value is its Name, and the pairs are sorted by name.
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

public class EndPointDropDownParameterHelper : LookupDropDownParameterHelper
{
    /// <summary>
    /// The manager chain is walked again on every read, so each caller gets a fresh list. An empty
    /// repository gives an empty list.
    /// </summary>
    public override List<KeyValuePair<string, string>> Data => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
        .GetManager()
        .GetFeature<IDirectoryCarbonFeature>()
        .GetContext()
        .EndpointRepository
        .ToList()
        .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name))
        .OrderBy(x => x.Value)
        .ToList();
}
