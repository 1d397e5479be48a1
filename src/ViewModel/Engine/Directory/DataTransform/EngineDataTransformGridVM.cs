using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Web.Models.Entities;

using ElviLor.Managers.Engine;

namespace ElviLor.Web.ViewModel.Engine.Directory.DataTransform
{
    /// <summary>
    /// Grid listing data transforms as DataTransformDTO rows.
    /// </summary>
    public class EngineDataTransformGridVM : EngineDirectoryGridVM<DataTransformDTO, IDataTransform>
    {
        public EngineDataTransformGridVM() : base()
        {
            // Allow page to open
            IsLoaded = true;
        }

        /// <summary>
        /// This gets the repository context to be used in loading data in the grid.
        /// </summary>
        /// <returns></returns>
        public override IDirectoryRepository<IDataTransform> GetContext()
        {
            // The repository is fetched from the manager on every call instead of being held by
            // the grid.
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataTransformRepository;
        }
    }
}
