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
    /// </summary>
    public class EngineFileSystemLookupVM : EngineDirectoryListVM<IFileSystem>
    {
        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public EngineFileSystemLookupVM()
            : base()
        {
            // Paging is off, so the lookup offers every file system at once.
            IsPaged = false;
            IsLoaded = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Supplies the file system repository that the base list reads its entries from.
        /// </summary>
        public override IDirectoryRepository<IFileSystem> GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().FileSystemRepository;
        }

        #endregion
    }
}
