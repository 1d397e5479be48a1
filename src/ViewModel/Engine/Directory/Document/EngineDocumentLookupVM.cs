using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.Document
{
    /// <summary>
    /// ViewModel that represents a Document list LookupVM in the engine
    /// </summary>
    public class EngineDocumentLookupVM : EngineDirectoryListVM<IDocument>
    {
        #region Constructor(s)

        /// <summary>
        /// Default constructor.
        /// </summary>
        public EngineDocumentLookupVM() : base()
        {
            // The lookup is a full unpaged list of documents, and it reports itself loaded
            // immediately.
            IsPaged = false;
            IsLoaded = true;
        }

        #endregion Constructor(s)

        #region IDirectoryVM<EngineDocumentListVM,IDocument> Members

        /// <summary>
        /// Gets all Document items using the DirectoryRepository
        /// </summary>
        /// <returns>List of items.</returns>
        public override IDirectoryRepository<IDocument> GetContext()
            => ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DocumentRepository;

        #endregion IDirectoryVM<EngineDocumentListVM,IDocument> Members
    }
}
