/*
 * Grid of document management records shown as DocumentManagementDTO rows. The directory grid base
 * handles the listing, and this class only names its source. It is marked loaded on construction,
 * and GetContext returns the document management repository, looked up through the manager's
 * directory feature context on every call.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.DocumentManagement
{
	using ElviLor.Abstractions.Managers;
	using ElviLor.Background.Models;
	using ElviLor.Data.Directory.Entities;
	using ElviLor.Data.Directory.Services;
	using ElviLor.Data.Directory.Services.Base;
	using ElviLor.Features.Directory;
	using ElviLor.Managers.Engine;
	using ElviLor.Web.Models.Entities;
	using ElviLor.Web.ViewModel.Engine.Directory.AutomationCenter;


public class EngineDocumentManagementGridVM : EngineDirectoryGridVM<DocumentManagementDTO, IDocumentManagement>
    {
        #region Constructors

        public EngineDocumentManagementGridVM()
        {
            IsLoaded = true;
        }

		#endregion

		#region Public Methods

		public override IDirectoryRepository<IDocumentManagement> GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DocumentManagementRepository;
        }

        #endregion
    }
}
