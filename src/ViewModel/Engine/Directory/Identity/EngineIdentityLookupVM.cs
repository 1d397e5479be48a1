namespace ElviLor.Web.ViewModel.Engine.Directory.Identity
{
    using ElviLor.Data.Directory.Entities;
    using ElviLor.Data.Directory.Services.Base;
    using ElviLor.Managers.Engine;


    /// <summary>
    /// Defines the <see cref="EngineIdentityLookupVM" />
    /// </summary>
    public class EngineIdentityLookupVM : EngineDirectoryListVM<IIdentity>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EngineIdentityLookupVM"/> class.
        /// </summary>
        public EngineIdentityLookupVM() : base()
        {
            // Paging is off so every identity shows in the lookup at once.
            IsPaged = false;
            IsLoaded = true;
        }

        /// <summary>
        /// The GetDataContext
        /// </summary>
        /// <returns>The <see cref="IDirectoryRepository{IIdentity}"/></returns>
        public override IDirectoryRepository<IIdentity> GetContext()
        {
            // The lookup reads the same identity repository that the edit screen saves to.
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<Features.Directory.IDirectoryCarbonFeature>().GetContext().IdentityRepository;
        }
    }
}
