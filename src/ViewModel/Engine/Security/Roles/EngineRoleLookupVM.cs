/*
 * Supplies a selection list of roles, where each item's key and text are both the role name. Items
 * can be narrowed by a case-insensitive substring filter and are sorted by name. Count holds the
 * total number of matches, and the item whose name equals Key is marked as selected.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Identity.Feature;
using ElviLor.Identity.Services;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Base.List;

using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;

namespace ElviLor.Web.ViewModel.Engine.Security.Roles
{

    public class EngineRoleLookupVM : BaseListVM<string, IRole>
    {

        /// <summary>
        /// Paging is off, so GetItems returns every matching role.
        /// </summary>
        public EngineRoleLookupVM() : base()
        {
            IsPaged = false;
            IsLoaded = true;
        }

        /// <summary>
        /// Sets Refresh once loading finishes and completes at once without awaiting anything.
        /// </summary>
        public override Task PostLoad()
        {
            Refresh = true;
            return Task.CompletedTask;
        }

        public IRepository<IRole> GetContext()
        {
            return GetManager().GetFeature<IIdentityCarbonFeature>().GetContext().RoleRepository;
        }

        public override IEnumerable<ListItemModel<string, string>> GetItems()
        {
            IEnumerable<ListItemModel<string, string>> items = new List<ListItemModel<string, string>>();
            // A missing repository yields an empty list, and Count is left unchanged.
            if(GetContext() == null)
                return items;
            IEnumerable<IRole> entities = new List<IRole>();
            if (!string.IsNullOrEmpty(FilterText))
            {
                // The filter matches anywhere in the name using current-culture, case-insensitive
                // comparison, so "adm" matches both "Admin" and "SysAdmin".
                entities = GetContext().Where(c => c.Name.IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) != -1);
            }
            else
            {
                entities = GetContext().AsQueryable();
            }
            // Count is taken before paging, so it always reflects every match.
            Count = entities.Count();
            if (IsPaged)
            {
                items = Paginate(entities.OrderBy(x => x.Name));
            }
            else
            {
                // Select is deferred, so ToListItemModel runs, and reads Key, only when the items
                // are enumerated.
                items = entities.OrderBy(x => x.Name).Select(ToListItemModel);
            }
            return items;
        }

        public override ListItemModel<string, string> ToListItemModel(IRole entity)
        {
            // A null name gives empty text, while the item's key stays null.
            var item = new ListItemModel<string, string>(entity.Name, entity.Name ?? "");
            // Key is compared to the name exactly and case-sensitively.
            if (Key == entity.Name) item.IsSelected = true;
            return item;
        }
    }
}
