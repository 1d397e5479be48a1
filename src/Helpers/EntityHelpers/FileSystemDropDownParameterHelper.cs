/*
 * Lists the file systems known to the directory feature as drop-down choices. Each one is keyed by
 * its Guid text and labelled by its Name, and the list is ordered alphabetically by that label.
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

public class FileSystemDropDownParameterHelper : LookupDropDownParameterHelper
{
    /// <summary>
    /// Nothing is cached: each read fetches the manager, feature, context and repository again,
    /// then builds and sorts a new list.
    /// </summary>
    public override List<KeyValuePair<string, string>> Data => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
        .GetManager()
        .GetFeature<IDirectoryCarbonFeature>()
        .GetContext()
        .FileSystemRepository
        .ToList()
        .Select(x => new KeyValuePair<string, string>(x.Guid.ToString(), x.Name))
        .OrderBy(x => x.Value)
        .ToList();
}
