/*
 * Grid view model over file systems, typed by FileSystemDTO rows and IFileSystem entities. Its
 * base class reads through the repository that GetContext returns.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;

namespace ElviLor.Web.ViewModel.Engine.Directory.FileSystem
{
    /// <summary>
    /// FileSystem Grid Model.
    /// </summary>
    public class EngineFileSystemGridVM : EngineDirectoryGridVM<FileSystemDTO, IFileSystem>
    {
        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public EngineFileSystemGridVM()
            : base()
        {
            // Marked loaded from construction; no load step runs in this class.
            IsLoaded = true;
        }

        #endregion

        #region Methods
        
        public override IDirectoryRepository<IFileSystem> GetContext()
        {
            // Walks the manager, the directory feature and its context on each call and returns
            // the context's FileSystemRepository; nothing is cached.
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().FileSystemRepository;
        }

        #endregion
    }
}
