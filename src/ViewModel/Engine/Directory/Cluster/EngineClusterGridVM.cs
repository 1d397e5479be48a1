/*
 * Grid view model showing clusters as ClusterDTO rows. The constructor marks it loaded at once,
 * and GetContext hands the base grid the cluster repository from the directory feature context as
 * its data source.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.Cluster
{
    using ElviLor.Abstractions.Managers;
    using ElviLor.Data.Directory.Entities;
    using ElviLor.Data.Directory.Services.Base;
    using ElviLor.Features.Directory;
    using ElviLor.Managers.Engine;
    using ElviLor.Web.Models.Entities;

    public class EngineClusterGridVM : EngineDirectoryGridVM<ClusterDTO, ICluster>
	{
		public EngineClusterGridVM() : base() 
		{

            IsLoaded = true;

        }

		public override IDirectoryRepository<ICluster> GetContext()
		{
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ClusterRepository;
        }
	}
}
