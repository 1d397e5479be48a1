/*
 * Unpaged list of data source directory entries for lookups. It reads from the same
 * DataSourceRepository as the edit view model, and IsLoaded is set at construction so it can be
 * used at once.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;

namespace ElviLor.Web.ViewModel.Engine.Directory.DataSource
{
    public class EngineDataSourceLookupVM : EngineDirectoryListVM<IDataSource>
    {
        public EngineDataSourceLookupVM() : base()
        {
            IsPaged = false;
            IsLoaded = true;
        }
        /// <summary>
        /// The repository comes from the directory feature's context on each call, not from a
        /// field.
        /// </summary>
        public override IDirectoryRepository<IDataSource> GetContext()
        {
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataSourceRepository;
        }
    }
}
