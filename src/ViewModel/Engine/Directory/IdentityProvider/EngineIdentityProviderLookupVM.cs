/*
 * Unpaged lookup list of identity providers, fed from the identity provider repository that
 * GetContext resolves.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.IdentityProvider
{
    /// <summary>
    /// IdentityProvider Lookup Model.
    /// </summary>
    public class EngineIdentityProviderLookupVM : EngineDirectoryListVM<IIdentityProvider>
    {
        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public EngineIdentityProviderLookupVM()
            : base()
        {
            // The constructor turns paging off and marks the list loaded, so it is treated as
            // ready and unpaged from the start.
            IsPaged = false;
            IsLoaded = true;
        }

        #endregion

        #region Methods

        public override IDirectoryRepository<IIdentityProvider> GetContext()
        {
            // Nothing is cached: each call walks the manager, the directory feature and the
            // context to reach IdentityProviderRepository.
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().IdentityProviderRepository;
        }

        #endregion
    }
}
