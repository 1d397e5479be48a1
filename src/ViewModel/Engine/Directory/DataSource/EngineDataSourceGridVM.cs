using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Web.Models.Entities;

using ElviLor.Managers.Engine;

namespace ElviLor.Web.ViewModel.Engine.Directory.DataSource
{
    /// <summary>
    /// Grid listing data sources as DataSourceDTO rows.
    /// </summary>
    public class EngineDataSourceGridVM : EngineDirectoryGridVM<DataSourceDTO, IDataSource>
    {
        public EngineDataSourceGridVM() : base()
        {
            // Allow page to open
            IsLoaded = true;
        }

        /// <summary>
        /// This gets the repository context to be used in loading data in the grid.
        /// </summary>
        /// <returns></returns>
        public override IDirectoryRepository<IDataSource> GetContext()
        {
            // The repository is fetched from the manager on every call.
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataSourceRepository;
        }
    }
}
