/*
 * Lookup list of user accounts taken from the user manager's identity feature. GetItems filters by
 * user name and stores the match count. It then sorts by user name and maps each account to a list
 * item, with the e-mail as description and a selected mark when the guid equals Key. The
 * constructor turns paging off, so the unpaged branch runs unless IsPaged is set later.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Data.Directory.Entities;
using ElviLor.Identity.Feature;
using ElviLor.Managers.User;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base.List;
using System.Threading.Tasks;

namespace ElviLor.Web.ViewModel.Engine.User
{
    public class EngineUserLookupVM : BaseListVM
    {
        public EngineUserLookupVM()
            :base()
        {
            // With paging off, the whole filtered list is returned at once.
            IsPaged = false;
            IsLoaded = true;
        }

        public override Task PostLoad()
        {
            // Setting Refresh makes the list rebuild once loading finishes.
            Refresh = true;
            return Task.CompletedTask;
        }
        public override IEnumerable<ListItemModel<Abstractions.Types.GuidString, string>> GetItems()
        {
            IEnumerable<DirectoryListItemModel<string>> itemsModel = new List<DirectoryListItemModel<string>>();

            IEnumerable<IUserAccount> accounts = new List<IUserAccount>();

            // Filtering is a case-insensitive substring match on user name; a null user name
            // never matches.
            if (!string.IsNullOrEmpty(FilterText))
            {
                accounts = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager().GetFeature<IIdentityCarbonFeature>().GetAllUsers().Where(c => (c.UserName ?? "").ToLower().IndexOf(this.FilterText.ToLower()) != -1);
            }
            else
            {
                // All users are fetched again on every GetItems call.
                accounts = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager().GetFeature<IIdentityCarbonFeature>().GetAllUsers().AsQueryable();
            }

            // The count covers every match, before any paging.
            Count = accounts.Count();

            if (IsPaged)
            {
                itemsModel = Paginate(accounts
                    .OrderBy(x => x.UserName)
                    );
            }
            else
            {
                // Under the default string comparer, null user names sort ahead of all others.
                itemsModel = accounts
                    .OrderBy(x => x.UserName)
                    .Select(ToListItemModel);
            }

            return itemsModel;
        }

        public DirectoryListItemModel<string> ToListItemModel(IUserAccount entity)
        {
            // A null user name is shown as empty text.
            var model = new DirectoryListItemModel<string>(entity.Guid, (entity.UserName ?? ""))
            {
            };

            if (Key == entity.Guid)
            {
                model.IsSelected = true;
            }

            model.Description = entity.Email;

            // Accounts that do not implement IEnabled are shown as disabled.
            if (entity is IEnabled)
            {
                model.IsEnabled = (entity as IEnabled).IsEnabled;
            }
            else
            {
                model.IsEnabled = false;
            }

            return model;
        }
        public virtual IEnumerable<DirectoryListItemModel<string>> Paginate(IEnumerable<IUserAccount> items)
        {
            // Pages are 1-based: with PageSize 25 and page 2, it skips 25 and takes accounts 26 to
            // 50.
            return items
                .Skip(PageSize * (Pagination.currentPage - 1))
                .Take(PageSize)
                .Select(ToListItemModel);
        }
    }
}
