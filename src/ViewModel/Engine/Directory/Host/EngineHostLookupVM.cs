/*
 * Unpaged lookup list of hosts, whose entries come from the host repository supplied by
 * GetContext.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.Host
{
    /// <summary>
    /// Host Lookup Model.
    /// </summary>
    public class EngineHostLookupVM : EngineDirectoryListVM<IHost>
    {
        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public EngineHostLookupVM()
            : base()
        {
            // Paging is off from construction, so the host lookup is not split into pages.
            IsPaged = false;
            IsLoaded = true;
        }

        #endregion

        #region Methods

        public override IDirectoryRepository<IHost> GetContext()
        {
            // The repository is resolved again on every call through the manager, the feature and
            // the context.
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().HostRepository;
        }

        #endregion
    }
}
