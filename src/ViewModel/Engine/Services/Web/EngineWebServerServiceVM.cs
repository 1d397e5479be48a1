using ElviLor.Abstractions.Managers;
using ElviLor.Engine.Service;
using ElviLor.Managers.Engine;
using ElviLor.Services.Web;
using ElviLor.Web.ViewModel.Base.Service;

namespace ElviLor.Web.ViewModel.Engine.Services.Web
{
    /// <summary>
    /// ViewModel for the WebServerService.
    /// </summary>
    public class EngineWebServerServiceVM : BaseServiceVM<EngineWebServerServiceVM>
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="id">The unique identifer for this viewmodel.</param>
        public EngineWebServerServiceVM(string id) : base(id)
        {
            // Marked loaded at construction; the service and its settings are read on demand from
            // the manager.
            IsLoaded = true;
            Legend = "Web Server Service";
        }

        /// <summary>
        /// Gets the service managed by this ViewModel.
        /// </summary>
        public override ICarbonService Service => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IWebCarbonService>() as ICarbonService;

        /// <summary>
        /// Loads the settings for this ViewModel.
        /// </summary>
        public override void LoadSettings()
        {
            // The startup type comes from the web service section of the host configuration, not
            // from the service instance itself.
            this.StartupType = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Web.StartupType;
        }
    }
}
