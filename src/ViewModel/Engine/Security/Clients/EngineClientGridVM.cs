/*
 * Serves client records to a DataTables grid and deletes them by guid, using the client repository
 * of the identity feature from the manager. Entities and RemoveRecord each fetch that repository
 * again through GetContext.
 */
using System.Linq;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Identity.Entities.Client;
using ElviLor.Identity.Feature;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Security;
using ElviLor.Web.ViewModel.Base.Grid.DataTables;

namespace ElviLor.Web.ViewModel.Engine.Security.Clients
{
    public class EngineClientGridVM : DataTablesGridVM<ClientDTO, CarbonClient>
    {
        public EngineClientGridVM()
        {
            IsLoaded = true;
        }

        public IRepository<CarbonClient> GetContext()
        {
            var clientRepository =
                BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IIdentityCarbonFeature>()
                    .GetContext()
                    .ClientRepository;


            return
                clientRepository;
        }

        public override IQueryable<CarbonClient> Entities
        {
            get
            {
                var clients =
                    GetContext()
                        .GetAll();


                // Returns every client unfiltered; as an IQueryable, any operators added by the
                // caller are composed before the query runs.
                return
                    clients;
            }
        }

        public override void RemoveRecord(GuidString guid)
        {
            try
            {
                var repository =
                    GetContext();


                var client =
                    repository
                        .FirstOrDefault(o => o.Guid == guid);


                // An unknown guid leaves FirstOrDefault null, so nothing is removed or saved and
                // no error is raised.
                if (
                    client != null)
                {
                    repository.Remove(client);
                    repository.Save();
                }
            }
            catch
            {
                // Rethrows the original exception unchanged, keeping its stack trace for the
                // caller.
                throw;
            }
        }
    }
}
