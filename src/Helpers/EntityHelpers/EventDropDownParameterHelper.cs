/*
 * Builds the choices for an event drop-down. Every event becomes a pair of its Guid string (the
 * key) and its Name (the shown label), and the pairs are listed in ascending name order.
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

public class EventDropDownParameterHelper : LookupDropDownParameterHelper
{
    /// <summary>
    /// ToList reads the whole repository before mapping. Events with the same name keep their
    /// repository order, because OrderBy is a stable sort.
    /// </summary>
    public override List<KeyValuePair<string, string>> Data => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
        .GetManager()
        .GetFeature<IDirectoryCarbonFeature>()
        .GetContext()
        .EventRepository
        .ToList()
        .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name))
        .OrderBy(x => x.Value)
        .ToList();
}
