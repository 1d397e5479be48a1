/*
 * Supplies a paged, searchable list of user accounts from the identity feature's user repository.
 * GetItems filters accounts by a case-insensitive substring of the user name, records the total
 * count, sorts by user name and maps each account to a list item that carries its email as
 * description. The item whose Guid equals the current Key is marked selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base.List;

namespace ElviLor.Web.ViewModel.Engine.Security.Users;
using ElviLor.Data.Directory.Entities;

public class EngineUserListVM : BaseListVM
{
    public EngineUserListVM()
    {
        IsPaged = true;
        IsLoaded = true;
    }

    public override Task PostLoad()
    {
        Refresh = true;
        return Task.CompletedTask;
    }

    public IRepository<IUserAccount> GetContext()
    {
        return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Identity.Feature.IIdentityCarbonFeature>().GetContext().UserRepository;
    }

    public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
    {
        IEnumerable<ListItemModel<GuidString, string>> result = new List<ListItemModel<GuidString, string>>();
        // With no repository, the result is an empty list rather than an error.
        if (GetContext() == null) {
            return result;
        }

        IEnumerable<IUserAccount> entities = new List<IUserAccount>();
        if (!string.IsNullOrEmpty(FilterText)) {
            entities = GetContext().Where(c => (c.UserName ?? "").ToLower().IndexOf(FilterText.ToLower()) != -1);
        }

        else {
            entities = GetContext().AsQueryable();
        }

        // Count is taken before paging, so it reflects every match, not just the page shown.
        Count = entities.Count();
        if (IsPaged) {
            result = Paginate(entities.OrderBy(x => x.UserName));
        }

        else {
            result = entities.OrderBy(x => x.UserName).Select(ToListItemModel);
        }

        return result;
    }

    public IEnumerable<ListItemModel<GuidString, string>> Paginate(IEnumerable<IUserAccount> items)
    {
        // Pages count from 1: with PageSize 10 and currentPage 3, the first 20 sorted accounts are
        // skipped and the next 10 are taken.
        return items.Skip(PageSize * (Pagination.currentPage - 1)).Take(PageSize).Select(ToListItemModel);
    }

    public ListItemModel<GuidString, string> ToListItemModel(IUserAccount entity)
    {
        var result = new ListItemModel<GuidString, string>(entity.Guid, entity.UserName);
        if (Key == entity.Guid) {
            result.IsSelected = true;
        }

        result.Description = entity.Email;
        return result;
    }
}
