/*
 * Device grid view model that shows DeviceDTO rows. The generic directory grid base does the
 * listing, and this class only names the data source. It is marked loaded on construction, and
 * GetContext resolves the device repository afresh on each call.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.Device
{
	using ElviLor.Abstractions.Managers;
	using ElviLor.Background.Models;
	using ElviLor.Data.Directory.Entities;
	using ElviLor.Data.Directory.Services;
	using ElviLor.Data.Directory.Services.Base;
	using ElviLor.Features.Directory;
	using ElviLor.Managers.Engine;
	using ElviLor.Web.Models.Entities;

	public class EngineDeviceGridVM : EngineDirectoryGridVM<DeviceDTO, IDevice>
    {
        #region Constructors

        public EngineDeviceGridVM()
        {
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
