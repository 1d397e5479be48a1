/*
 * Builds the choices for an identity drop-down from the directory context's identity repository.
 * Each identity is keyed by its Guid as text, shown by its Name, and sorted by that name.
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

public class IdentityDropDownParameterHelper : LookupDropDownParameterHelper
{
    /// <summary>
    /// Sorting uses the default string comparer on the Name values, so the order depends on the
    /// current culture. An empty repository yields an empty list.
    /// </summary>
    public override List<KeyValuePair<string, string>> Data => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
        .GetManager()
        .GetFeature<IDirectoryCarbonFeature>()
        .GetContext()
        .IdentityRepository
        .ToList()
        .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name))
        .OrderBy(x => x.Value)
        .ToList();
}
