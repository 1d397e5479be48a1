namespace ElviLor.Web.ViewModel.Engine.Directory.MediaCollection
{
    using ElviLor.Data.Directory.Entities;
    using ElviLor.Data.Directory.Services.Base;
    using ElviLor.Managers.Engine;
    using ElviLor.Web.Models.Entities;

    /// <summary>
    /// Defines the <see cref="EngineMediaCollectionGridVM" />
    /// </summary>
    public class EngineMediaCollectionGridVM : EngineDirectoryGridVM<MediaCollectionDTO, IMediaCollection>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EngineMediaCollectionGridVM"/> class.
        /// </summary>
        public EngineMediaCollectionGridVM() : base()
        {
            // The grid is marked loaded as soon as it is built; its rows come from the repository
            // returned by GetContext.
            IsLoaded = true;
        }

        /// <summary>
        /// The GetContext
        /// </summary>
        /// <returns>The <see cref="IDirectoryRepository{IMediaCollection}"/></returns>
        public override IDirectoryRepository<IMediaCollection> GetContext()
        {
            // Grid rows are read from the media collection repository of the directory feature's
            // context.
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Directory.IDirectoryCarbonFeature>().GetContext().MediaCollectionRepository;
        }
    }
}
