/*
 * Lists report directory entries in a grid as ReportDTO rows, reading them from the directory
 * feature's ReportRepository.
 */
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Models.DataLoaderModel;
using ElviLor.Web.Models.Entities;

namespace ElviLor.Web.ViewModel.Engine.Directory.Report
{
    public class EngineReportGridVM : EngineDirectoryGridVM<ReportDTO, IReport>
    {
        public EngineReportGridVM()
            : base()
        {
            IsLoaded = true;
        }

        /// <summary>
        /// Each call fetches the repository again through the engine manager.
        /// </summary>
        public override IDirectoryRepository<IReport> GetContext()
        {
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Directory.IDirectoryCarbonFeature>().GetContext().ReportRepository;
        }
    }
}
