/*
 * Grid view model over identity providers, using IdentityProviderDTO rows and IIdentityProvider
 * entities. GetContext tells the base grid which repository to read.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;

namespace ElviLor.Web.ViewModel.Engine.Directory.IdentityProvider
{
    /// <summary>
    /// IdentityProvider Grid Model.
    /// </summary>
    public class EngineIdentityProviderGridVM : EngineDirectoryGridVM<IdentityProviderDTO, IIdentityProvider>
    {
        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public EngineIdentityProviderGridVM()
            : base()
        {
            // Unlike the lookups, this grid leaves paging as the base class sets it and only marks
            // itself loaded.
            IsLoaded = true;
        }

        #endregion

        #region Methods
        
        public override IDirectoryRepository<IIdentityProvider> GetContext()
        {
            // Resolved on each call through the manager, the directory feature and the context,
            // returning IdentityProviderRepository.
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().IdentityProviderRepository;
        }

        #endregion
    }
}
