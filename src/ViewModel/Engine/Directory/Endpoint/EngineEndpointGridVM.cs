/*
 * Grid view model listing endpoints as EndpointDTO rows. Its only override hands the base grid the
 * endpoint repository, resolved from the engine manager's directory feature on every call.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.Endpoint
{
    /// <summary>
    /// ViewModel that represents an EngineEndpointGridVM.
    /// </summary>
    public class EngineEndpointGridVM : EngineDirectoryGridVM<EndpointDTO, IEndpoint>
    {
        #region Constructor(s)

        /// <summary>
        /// Default constructor.
        /// </summary>
        public EngineEndpointGridVM() : base()
        {
            // Marked loaded at once, since the constructor fetches nothing and the rows come
            // through GetContext.
            IsLoaded = true;
        }

        #endregion Constructor(s)

        #region IDirectoryVM<IEndpoint> Members

        /// <summary>
        /// Gets all Endpoint items.
        /// </summary>
        /// <returns>List of items.</returns>
        public override IDirectoryRepository<IEndpoint> GetContext()
            => ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().EndpointRepository;

        #endregion IDirectoryVM<IEndpoint> Members
    }
}
