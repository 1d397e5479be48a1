/*
 * Backs a DataTables grid of identity resources, reading and deleting rows through the identity
 * resource repository that GetContext fetches from the manager's identity feature. Entities and
 * RemoveRecord each call GetContext again, so this class keeps no repository between calls.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Security;
using ElviLor.Web.ViewModel.Base.Grid.DataTables;
using Tables = ElviLor.Identity.Entities;

namespace ElviLor.Web.ViewModel.Engine.Security.IdentityResources
{
    // DataTables вьюмодели
    public class EngineIdentityResourceGridVM : DataTablesGridVM<IdentityResourceDTO, Tables.CarbonIdentityResource>
    {
        public EngineIdentityResourceGridVM()
        {
            IsLoaded = true;
        }

        public ElviLor.Abstractions.IRepository<Tables.CarbonIdentityResource> GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Identity.Feature.IIdentityCarbonFeature>().GetContext().IdentityResourceRepository;
        }

        public override System.Linq.IQueryable<Tables.CarbonIdentityResource> Entities
        {
            get
            {
                // Returns the repository's query unmaterialized, so the grid's paging and
                // filtering apply to it afterwards.
                return GetContext().GetAll();
            }
        }

        public override void RemoveRecord(GuidString guid)
        {
            try
            {
                var ctx = GetContext();
                var record = ctx.FirstOrDefault(o => o.Guid == guid);
                // An unknown guid removes nothing and skips Save.
                if (record != null)
                {
                    ctx.Remove(record);
                    // Remove only marks the record; Save commits the deletion.
                    ctx.Save();
                }
            }
            catch (System.Exception) {
                throw;
            }
        }
    }
}
