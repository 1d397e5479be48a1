/*
 * Grid of database connections for the engine directory. All listing behaviour comes from the
 * generic directory grid, which maps entities to DatabaseConnectionDTO rows. This class only marks
 * itself loaded and supplies the repository that the rows are read from.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.DatabaseConnection
{
	using ElviLor.Data.Directory.Entities;
	using ElviLor.Data.Directory.Services;
	using ElviLor.Data.Directory.Services.Base;
	using ElviLor.Features.Directory;
	using ElviLor.Managers.Engine;
	using ElviLor.Web.Models.Entities;
	using BaseManager = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>;

	public class EngineDatabaseConnectionGridVM : EngineDirectoryGridVM<DatabaseConnectionDTO, IDatabaseConnection>
	{
		public EngineDatabaseConnectionGridVM()
		{
			IsLoaded = true;
		}

		/// <summary>
		/// The repository is resolved anew through the manager on each call.
		/// </summary>
		public override IDirectoryRepository<IDatabaseConnection> GetContext()
		{
			return BaseManager.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DatabaseConnectionRepository;
		}
	}
}
