/*
 * Supplies an unpaged list of reports for lookups, reading them from the directory feature's
 * ReportRepository.
 */
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.Report
{
    public class EngineReportLookupVM : EngineDirectoryListVM<IReport>
    {
        public EngineReportLookupVM()
            : base()
        {
            // Paging is turned off so the lookup gets every report at once.
            IsPaged = false;
            IsLoaded = true;
        }

        public override IDirectoryRepository<IReport> GetContext()
        {
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Directory.IDirectoryCarbonFeature>().GetContext().ReportRepository;
        }
    }
}
