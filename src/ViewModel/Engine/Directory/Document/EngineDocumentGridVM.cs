/*
 * Grid view model listing documents as DocumentDTO rows. Its only override hands the base grid the
 * document repository, resolved from the engine manager's directory feature on every call.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.Document
{
    /// <summary>
    /// ViewModel that represents an EngineDocumentGridVM.
    /// </summary>
    public class EngineDocumentGridVM : EngineDirectoryGridVM<DocumentDTO, IDocument>
    {
        #region Constructor(s)

        /// <summary>
        /// Default constructor.
        /// </summary>
        public EngineDocumentGridVM() : base()
        {
            // Marked loaded at once, since the constructor fetches nothing and the rows come
            // through GetContext.
            IsLoaded = true;
        }

        #endregion Constructor(s)

        #region IDirectoryVM<IDocument> Members

        /// <summary>
        /// Gets all Document items.
        /// </summary>
        /// <returns>List of items.</returns>
        public override IDirectoryRepository<IDocument> GetContext()
            => ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DocumentRepository;

        #endregion IDirectoryVM<IDocument> Members
    }
}
