/*
 * Backs a data-tables grid of user accounts. Its rows come from the identity feature's user
 * repository, which is fetched again on each access. Removal looks the account up by id and then
 * hands the delete to the same feature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Web.Models.Security;
using ElviLor.Web.ViewModel.Base.Grid.DataTables;

namespace ElviLor.Web.ViewModel.Engine.Security.Users;

public class EngineUserGridVM : DataTablesGridVM<UserDTO, IUserAccount>
{
    public EngineUserGridVM()
    {
        IsLoaded = true;
    }

    public IRepository<IUserAccount> GetContext()
    {
        return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Identity.Feature.IIdentityCarbonFeature>().GetContext().UserRepository;
    }

    public override IQueryable<IUserAccount> Entities => GetContext().GetAll();

    public override void RemoveRecord(GuidString guid)
    {
        try {
            var ctx = GetContext();
            string guidString = guid.ToString();
            // Account ids are compared as strings, so the GuidString is converted once beforehand.
            // If no account matches, nothing is deleted and no error is raised.
            var rec = ctx.FirstOrDefault(o => o.Id == guidString);
            if (rec != null) {
                // The identity feature deletes the account with its role links and its client
                // account, as the user editor does.
                ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Identity.Feature.IIdentityCarbonFeature>().DeleteUser(guid);
            }
        } catch (Exception) {
            throw;
        }
    }
}
