using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.FileSystem
{
    /// <summary>
    /// ViewModel that represents a FileSystem list LookupVM in the engine
    /// </summary>
    public class EngineFileSystemLookupVM : EngineDirectoryListVM<IFileSystem>
    {
        #region Constructor(s)

        /// <summary>
        /// Default constructor.
        /// </summary>
        public EngineFileSystemLookupVM() : base()
        {
            // The lookup is a full unpaged list, and it reports itself loaded immediately because
            // the items come straight from the repository.
            IsPaged = false;
            IsLoaded = true;
        }

        #endregion Constructor(s)

        #region IDirectoryVM<EngineFileSystemListVM,IFileSystem> Members

        /// <summary>
        /// Gets all FileSystem items using the DirectoryRepository
        /// </summary>
        /// <returns>List of items.</returns>
        public override IDirectoryRepository<IFileSystem> GetContext()
            => ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().FileSystemRepository;

        #endregion IDirectoryVM<EngineFileSystemListVM,IFileSystem> Members
    }
}
