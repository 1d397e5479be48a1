using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;

namespace ElviLor.Web.ViewModel.Engine.Directory.FileSystem
{
    /// <summary>
    /// FileSystem Lookup Model.
    /// ViewModel that represents a FileSystem list LookupVM in the engine
    /// </summary>
    public class EngineFileSystemLookupVM : EngineDirectoryListVM<IFileSystem>
    {
        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// Default constructor.
        /// </summary>
        public EngineFileSystemLookupVM()
            : base()
        {
            // Paging is off, so the lookup offers every file system at once.
            // The lookup is a full unpaged list, and it reports itself loaded immediately because
            // the items come straight from the repository.
            IsPaged = false;
            IsLoaded = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Supplies the file system repository that the base list reads its entries from.
        /// Gets all FileSystem items using the DirectoryRepository
        /// </summary>
        /// <returns>List of items.</returns>
        public override IDirectoryRepository<IFileSystem> GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().FileSystemRepository;
        }

        #endregion
    }
}
