/*
 * Lists solution records in a grid; GetContext gives the base grid the SolutionRepository of the
 * directory feature, fetched from the manager on each call, and the constructor marks the view
 * model as loaded.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Entities;
using static ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>;

namespace ElviLor.Web.ViewModel.Engine.Directory.Solution
{
	public class EngineSolutionGridVM : EngineDirectoryGridVM<SolutionDTO, ISolution>
	{
		public EngineSolutionGridVM()
			: base()
		{
			IsLoaded = true;
		}

		public override IDirectoryRepository<ISolution> GetContext()
		{
			return GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SolutionRepository;
		}
	}
}
