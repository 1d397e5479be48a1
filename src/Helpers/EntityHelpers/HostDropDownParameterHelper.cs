/*
 * Turns every host in the directory repository into a drop-down choice. The Guid string of each
 * host is the submitted key, its Name is the visible text, and the choices are ordered by name.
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

public class HostDropDownParameterHelper : LookupDropDownParameterHelper
{
    /// <summary>
    /// The result is a fresh list each time the property is read. Two hosts can share a name, but
    /// their keys still differ by Guid.
    /// </summary>
    public override List<KeyValuePair<string, string>> Data => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
        .GetManager()
        .GetFeature<IDirectoryCarbonFeature>()
        .GetContext()
        .HostRepository
        .ToList()
        .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name))
        .OrderBy(x => x.Value)
        .ToList();
}
