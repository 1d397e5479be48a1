/*
 * Unpaged lookup list of files, reading its entries from the file repository that GetContext
 * returns.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.File
{
    /// <summary>
    /// File Lookup Model.
    /// </summary>
    public class EngineFileLookupVM : EngineDirectoryListVM<IFile>
    {
        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public EngineFileLookupVM()
            : base()
        {
            // Paging is switched off in the constructor, before any load, so the lookup is not
            // split into pages.
            IsPaged = false;
            IsLoaded = true;
        }

        #endregion

        #region Methods

        public override IDirectoryRepository<IFile> GetContext()
        {
            // Resolved again on every call through the manager, the directory feature and its
            // context.
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().FileRepository;
        }

        #endregion
    }
}
