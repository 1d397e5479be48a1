/*
 * Lists API resources for a DataTables grid. Entities queries every resource from the identity
 * feature's resource repository, and RemoveRecord deletes one resource by guid; GetContext
 * resolves the repository again on each call.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Identity.Entities.Api;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Security;
using ElviLor.Web.ViewModel.Base.Grid.DataTables;
using System.Linq;

namespace ElviLor.Web.ViewModel.Engine.Security.ApiResources
{
    public class EngineApiResourceGridVM : DataTablesGridVM<ApiResourceDTO, CarbonApiResource>
    {
        public EngineApiResourceGridVM() : base()
        {
            IsLoaded = true;
        }

        public IRepository<CarbonApiResource> GetContext()
        {
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.
                GetManager().
                GetFeature<Identity.Feature.IIdentityCarbonFeature>().
                GetContext().ApiResourceRepository;
        }

        public override IQueryable<CarbonApiResource> Entities => GetContext().GetAll();

        /// <summary>
        /// An unknown guid leaves the repository untouched and skips the save; any exception from
        /// the lookup, removal or save is rethrown unchanged.
        /// </summary>
        public override void RemoveRecord(GuidString guid)
        {
            try
            {
                var context = GetContext();
                var resource = context.FirstOrDefault(o => o.Guid == guid);
                if (resource != null)
                {
                    context.Remove(resource);
                    context.Save();
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }
    }
}
