using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.Endpoint
{
    /// <summary>
    /// ViewModel that represents an Endpoint list LookupVM in the engine
    /// </summary>
    public class EngineEndpointLookupVM : EngineDirectoryListVM<IEndpoint>
    {
        #region Constructor(s)

        /// <summary>
        /// Default constructor.
        /// </summary>
        public EngineEndpointLookupVM() : base()
        {
            // The lookup is a full unpaged list of endpoints, and it reports itself loaded
            // immediately.
            IsPaged = false;
            IsLoaded = true;
        }

        #endregion Constructor(s)

        #region IDirectoryVM<EngineEndpointListVM,IEndpoint> Members

        /// <summary>
        /// Gets all Endpoint items using the DirectoryRepository
        /// </summary>
        /// <returns>List of items.</returns>
        public override IDirectoryRepository<IEndpoint> GetContext()
            => ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().EndpointRepository;

        #endregion IDirectoryVM<EngineEndpointListVM,IEndpoint> Members
    }
}
