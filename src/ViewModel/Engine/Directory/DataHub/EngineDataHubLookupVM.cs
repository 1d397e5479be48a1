/*
 * Lookup list of data hubs for picking a record. Paging is switched off and IsLoaded is set in the
 * constructor. GetContext hands the inherited list logic the data hub repository, reached through
 * the manager, directory feature and context.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base.Grid;

namespace ElviLor.Web.ViewModel.Engine.Directory.DataHub
{
    public class EngineDataHubLookupVM : EngineDirectoryListVM<IDataHub>
    {
        public EngineDataHubLookupVM()
        {
            IsPaged = false;
            IsLoaded = true;
        }

        public override IDirectoryRepository<IDataHub> GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataHubRepository;
        }
    }
}
