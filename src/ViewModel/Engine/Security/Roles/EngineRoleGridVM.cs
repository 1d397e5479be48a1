/*
 * Supplies a grid of roles shown as RoleDTO rows. The rows come from the identity feature's role
 * repository, and RemoveRecord deletes a single role by guid.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Identity.Feature;
using ElviLor.Identity.Services;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Security;
using ElviLor.Web.ViewModel.Base.Grid.DataTables;

using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;

namespace ElviLor.Web.ViewModel.Engine.Security.Roles
{

    public class EngineRoleGridVM : DataTablesGridVM<RoleDTO, IRole>
    {

        public EngineRoleGridVM() : base()
        {
            IsLoaded = true;
        }

        /// <summary>
        /// Each call asks the identity feature for a context and returns its role repository.
        /// </summary>
        public IRepository<IRole> GetContext()
        {
            return GetManager().GetFeature<IIdentityCarbonFeature>().GetContext().RoleRepository;
        }

        /// <summary>
        /// An unfiltered query over every role; nothing is narrowed here.
        /// </summary>
        public override IQueryable<IRole> Entities => GetContext().GetAll();

        public override void RemoveRecord(GuidString guid)
        {
            // An unknown guid does nothing, and an exception from the lookup, Remove or Save
            // reaches the caller.
            try
            {
                var repository = GetContext();
                // The first role with a matching guid is the one removed; no match leaves the
                // repository untouched.
                var entity = repository.FirstOrDefault(o => o.Guid == guid);
                if (entity != null)
                {
                    repository.Remove(entity);
                    repository.Save();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
