/*
 * Lookup of components from the component repository, optionally limited to a set of component
 * types and narrowed by FilterText. GetItems chooses one of four queries and records the match
 * count in Count. It returns items ordered by name, then by update date.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.Component
{
    using ElviLor.Abstractions.Managers;
    using ElviLor.Abstractions.Types;
    using ElviLor.Data.Directory.Entities;
    using ElviLor.Data.Directory.Services.Base;
    using ElviLor.Features.Directory;
    using ElviLor.Logging;
    using ElviLor.Managers.Engine;
    using ElviLor.Web.Models;
    using ElviLor.Web.ViewModel.Engine.Directory;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class EngineComponentLookupVM : EngineDirectoryListVM<IComponent>
    {
        /// <summary>
        /// Types given at construction. Their full names, kept in _componentTypesAsString, are what
        /// GetItems compares against each component's ComponentType.
        /// </summary>
        readonly Type[] _componentTypes;
        ICollection<string> _componentTypesAsString;
        public EngineComponentLookupVM() : this(null) { }

        public EngineComponentLookupVM(Type[] componentTypes) : base()
        {
            _componentTypes = componentTypes;

            // Null types leave this null, which GetItems treats as no type filter; an empty array
            // instead matches no component.
            _componentTypesAsString = _componentTypes?.Select(x => x.FullName).ToArray();

            IsPaged = false;

            IsLoaded = true;
        }

        public override IDirectoryRepository<IComponent> GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ComponentRepository;
        }

        public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
        {
            IEnumerable<DirectoryListItemModel<string>> models = new List<DirectoryListItemModel<string>>();

            if (GetContext() == null)
            {
                return models;
            }

            IEnumerable<IComponent> entities = new List<IComponent>();

            try
            {
                if (_componentTypesAsString != null)
                {
                    if (!string.IsNullOrEmpty(FilterText))
                    {
                        // With both types and filter text, a component is kept when its lowercased
                        // name contains the lowercased filter and its ComponentType exactly equals
                        // one of the full names; for example, filter "Gate" keeps a component
                        // named "MainGateway" of a listed type.
                        entities = GetContext().Where(c => c.Name.ToLower().Contains(FilterText.ToLower()) && _componentTypesAsString.Contains(c.ComponentType)).ToList();
                    }
                    else
                    {
                        entities = GetContext().Where(c => _componentTypesAsString.Contains(c.ComponentType));
                    }
                }
                else if (!string.IsNullOrEmpty(FilterText))
                {
                    entities = GetContext().Where(c => c.Name.ToLower().IndexOf(FilterText.ToLower()) != -1);
                }
                else
                {
                    entities = GetContext().AsQueryable();
                }
            }
            catch (Exception ex)
            {
                // A failing query is logged and entities keeps its empty list, so Count becomes 0.
                CarbonLogger.CreateFromException(ex).Log();
            }

            // Count reflects every match, before any paging.
            Count = entities.Count();

            if (IsPaged)
            {
                models = Paginate(entities.OrderBy<IComponent, string>(x => x.Name)
                                                .ThenBy<IComponent, DateTime>(x => x.UpdatedDate));

            }
            else
            {
                models = entities.OrderBy<IComponent, string>(x => x.Name)
                                 .ThenBy<IComponent, DateTime>(x => x.UpdatedDate)
                                 .Select(ToListItemModel);
            }

            return models;
        }
    }
}
