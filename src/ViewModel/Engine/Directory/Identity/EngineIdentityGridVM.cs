namespace ElviLor.Web.ViewModel.Engine.Directory.Identity
{
    using ElviLor.Data.Directory.Entities;
    using ElviLor.Data.Directory.Services.Base;
    using ElviLor.Managers.Engine;
    using ElviLor.Web.Models.Entities;

    /// <summary>
    /// Defines the <see cref="EngineIdentityGridVM" />
    /// </summary>
    public class EngineIdentityGridVM : EngineDirectoryGridVM<IdentityDTO, IIdentity>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EngineIdentityGridVM"/> class.
        /// </summary>
        public EngineIdentityGridVM() : base()
        {
            // The grid is loaded at once; its rows come from the identity repository returned by
            // GetContext.
            IsLoaded = true;
        }

        /// <summary>
        /// The GetContext
        /// </summary>
        /// <returns>The <see cref="IDirectoryRepository{IIdentity}"/></returns>
        public override IDirectoryRepository<IIdentity> GetContext()
        {
            // Grid rows are read from the identity repository of the directory feature's context.
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Directory.IDirectoryCarbonFeature>().GetContext().IdentityRepository;
        }
    }
}
