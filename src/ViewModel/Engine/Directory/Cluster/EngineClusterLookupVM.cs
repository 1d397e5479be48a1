/*
 * Lookup list of clusters backed by the cluster repository of the directory feature context. The
 * constructor turns paging off and marks the list loaded, and filtering and item building are left
 * to the base list.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.Cluster
{
    using ElviLor.Abstractions.Managers;
    using ElviLor.Data.Directory.Entities;
    using ElviLor.Data.Directory.Services.Base;
    using ElviLor.Features.Directory;
    using ElviLor.Managers.Engine;

    public class EngineClusterLookupVM : EngineDirectoryListVM<ICluster>
    {
        public EngineClusterLookupVM() : base()
        {
            IsPaged = false;
            IsLoaded = true;
        }

        public override IDirectoryRepository<ICluster> GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ClusterRepository;
        }
    }
}
