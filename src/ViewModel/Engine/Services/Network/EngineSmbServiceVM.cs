/*
 * Exposes the SMB engine service to the web layer as a service view model. Its only setting is the
 * startup type, which LoadSettings copies from the manager's Services.SMB configuration.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Configuration.Services;
using ElviLor.Engine.Service;
using ElviLor.Managers.Engine;
using ElviLor.Services.Network;
using ElviLor.Web.ViewModel.Attributes;
using ElviLor.Web.ViewModel.Attributes.Edit;
using ElviLor.Web.ViewModel.Base.Service;

namespace ElviLor.Web.ViewModel.Engine.Services.Network;
public class EngineSmbServiceVM: BaseServiceVM<EngineSmbServiceVM>
{
    public EngineSmbServiceVM(string id): base(id)
    {
        IsLoaded = true;
        Legend = "SMB Service";
    }
    
    /// <summary>
    /// Resolved from the manager on every read rather than cached, so it always reflects the
    /// feature registered at that moment.
    /// </summary>
    public override ICarbonService Service => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ISMEngineService>();

    public override void LoadSettings()
    {
        StartupType = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.SMB.StartupType; 
    }
}
