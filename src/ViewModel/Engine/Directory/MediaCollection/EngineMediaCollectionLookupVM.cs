namespace ElviLor.Web.ViewModel.Engine.Directory.MediaCollection
{
    using ElviLor.Data.Directory.Entities;
    using ElviLor.Data.Directory.Services.Base;
    using ElviLor.Managers.Engine;
    using ElviLor.Web.Models.Entities;

    /// <summary>
    /// Defines the <see cref="EngineMediaCollectionLookupVM" />
    /// </summary>
    public class EngineMediaCollectionLookupVM : EngineDirectoryListVM<IMediaCollection>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EngineMediaCollectionLookupVM"/> class.
        /// </summary>
        public EngineMediaCollectionLookupVM() : base()
        {
            // Paging is turned off so the lookup lists every media collection at once.
            IsPaged = false;
            IsLoaded = true;
        }

        /// <summary>
        /// The GetDataContext
        /// </summary>
        /// <returns>The <see cref="IDirectoryRepository{IMediaCollection}"/></returns>
        public override IDirectoryRepository<IMediaCollection> GetContext()
        {
            // The lookup reads the same media collection repository that the edit screen writes
            // to.
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager()
                .GetFeature<ElviLor.Features.Directory.IDirectoryCarbonFeature>()
                .GetContext().MediaCollectionRepository;
        }
    }
}
