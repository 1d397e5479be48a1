/*
 * Unpaged list of data transform entries for lookups. It is built on DataTransformRepository and
 * marked loaded at construction, which sets it apart from the paged data model lookups the editor
 * creates.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;

namespace ElviLor.Web.ViewModel.Engine.Directory.DataTransform
{
    public class EngineDataTransformLookupVM : EngineDirectoryListVM<IDataTransform>
    {
        public EngineDataTransformLookupVM() : base()
        {
            IsPaged = false;
            IsLoaded = true;
        }
        /// <summary>
        /// Resolves DataTransformRepository through the manager's directory feature context each
        /// time it is called.
        /// </summary>
        public override IDirectoryRepository<IDataTransform> GetContext()
        {
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataTransformRepository;
        }
    }
}
