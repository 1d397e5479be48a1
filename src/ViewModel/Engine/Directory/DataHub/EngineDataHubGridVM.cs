/*
 * Lists data hubs in a grid typed on DataHubDTO and IDataHub. The class only supplies the data hub
 * repository through GetContext for the inherited grid logic. It sets IsLoaded in its constructor,
 * so it counts as ready as soon as it is created.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.Lookup;

namespace ElviLor.Web.ViewModel.Engine.Directory.DataHub
{
    public class EngineDataHubGridVM : EngineDirectoryGridVM<DataHubDTO,IDataHub>
    {
        public EngineDataHubGridVM()
        {
            IsLoaded = true;
        }

        public override IDirectoryRepository<IDataHub> GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataHubRepository;
        }
    }
}
