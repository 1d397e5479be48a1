/*
 * Lookup list of database connections for pickers. The generic directory list does the filtering
 * and mapping. This class shows every entry on one page, marks itself loaded and points the list
 * at the directory feature's database connection repository.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.DatabaseConnection
{
	using ElviLor.Data.Directory.Entities;
	using ElviLor.Data.Directory.Services;
	using ElviLor.Data.Directory.Services.Base;
	using ElviLor.Features.Directory;
	using ElviLor.Managers.Engine;
	using BaseManager = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>;

	public class EngineDatabaseConnectionLookupVM : EngineDirectoryListVM<IDatabaseConnection>
	{
		public EngineDatabaseConnectionLookupVM()
		{
			IsPaged = false;
			IsLoaded = true;
		}

		public override IDirectoryRepository<IDatabaseConnection> GetContext()
		{
			return BaseManager.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DatabaseConnectionRepository;
		}
	}
}
