/*
 * Builds the choices for a package store drop-down. Each store is keyed by its Guid string and
 * labelled by its Name, and the stores are listed in ascending name order.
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

public class PackageStoreDropDownParameterHelper : LookupDropDownParameterHelper
{
    /// <summary>
    /// Nothing is cached, so each access walks the manager chain again. Name ordering follows the
    /// default culture-aware string comparison.
    /// </summary>
    public override List<KeyValuePair<string, string>> Data => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
        .GetManager()
        .GetFeature<IDirectoryCarbonFeature>()
        .GetContext()
        .PackageStoreRepository
        .ToList()
        .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name))
        .OrderBy(x => x.Value)
        .ToList();
}
