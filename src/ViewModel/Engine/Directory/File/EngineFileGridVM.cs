/*
 * Grid view model over files, pairing FileDTO rows with IFile entities. The base grid class reads
 * its data through the repository that GetContext returns, and this class adds a FileGuids list.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.File
{
    /// <summary>
    /// File Grid Model.
    /// </summary>
    public class EngineFileGridVM : EngineDirectoryGridVM<FileDTO, IFile>
    {
        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public EngineFileGridVM()
            : base()
        {
            IsLoaded = true;
            
            // Starts as an empty list rather than null, so callers can add GUIDs without a null
            // check.
            FileGuids = new List<GuidString>();
        }

        #endregion

        #region Methods
        
        public override IDirectoryRepository<IFile> GetContext()
        {
            // Resolves the repository again on each call, through the manager, its directory
            // feature and that feature's context. Nothing is cached here.
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().FileRepository;
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// Gets / Sets the FileGuids.
        /// </summary>
        public List<GuidString> FileGuids
        {
            get { return Get<List<GuidString>>(); }
            set { Set(value); }
        }
        #endregion
    }
}
