/*
 * Grid view model over hosts, pairing HostDTO rows with IHost entities and pointing the base grid
 * at the host repository.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;

namespace ElviLor.Web.ViewModel.Engine.Directory.Host
{
    /// <summary>
    /// Host Grid Model.
    /// </summary>
    public class EngineHostGridVM : EngineDirectoryGridVM<HostDTO, IHost>
    {
        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public EngineHostGridVM()
            : base()
        {
            // Set in the constructor, so the grid reports itself loaded as soon as it exists.
            IsLoaded = true;
        }

        #endregion

        #region Methods
        
        public override IDirectoryRepository<IHost> GetContext()
        {
            // Looked up again on each call; returns the context's HostRepository.
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().HostRepository;
        }

        #endregion
    }
}
