/*
 * Document management list for lookups, built on the directory list base. The constructor switches
 * paging off and marks the list as loaded. GetContext resolves the document management repository
 * through the manager's directory feature context each time it is called.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.DocumentManagement
{
	using ElviLor.Abstractions.Managers;
	using ElviLor.Background.Models;
	using ElviLor.Components;
	using ElviLor.Data.Directory.Entities;
	using ElviLor.Data.Directory.Services;
	using ElviLor.Data.Directory.Services.Base;
	using ElviLor.Features.Directory;
	using ElviLor.Managers.Engine;
	using ElviLor.Parameters;

	using global::System.Linq;

public class EngineDocumentManagementLookupVM : EngineDirectoryListVM<IDocumentManagement>
{
    #region Constructors

    public EngineDocumentManagementLookupVM()
	{
		IsPaged = false;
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
