/*
 * Device list for lookups, built on the directory list base. The constructor turns paging off and
 * marks the list as loaded, and GetContext supplies the device repository through the manager's
 * directory feature context.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.Device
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

public class EngineDeviceLookupVM : EngineDirectoryListVM<IDevice>
{
    #region Constructors

    public EngineDeviceLookupVM()
	{
		IsPaged = false;
		IsLoaded = true;
	}

	#endregion

	#region Public Methods

	public override IDirectoryRepository<IDevice> GetContext()
    {
        return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DeviceRepository;
    }

    #endregion
}
}
