/*
 * Shows storage records in a grid. The inherited EngineDirectoryGridVM does the grid work, and
 * this class only supplies its data source and marks itself loaded when constructed.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.DataTables;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Storage
{

    public class EngineStorageGridVM : EngineDirectoryGridVM<StorageDTO, IStorage>
    {
        public EngineStorageGridVM() : base()
        {
            this.IsLoaded = true;

        }

        /// <summary>
        /// Returns the StorageRepository from the directory feature, fetched fresh on each call.
        /// </summary>
        public override IDirectoryRepository<IStorage> GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                .GetFeature<IDirectoryCarbonFeature>().GetContext().StorageRepository;
        }
    }
}
