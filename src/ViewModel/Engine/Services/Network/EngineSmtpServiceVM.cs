/*
 * Exposes the SMTP engine service to the web layer as a service view model. Its only setting is
 * the startup type, which LoadSettings copies from the manager's Services.SMTP configuration.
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
public class EngineSmtpServiceVM: BaseServiceVM<EngineSmtpServiceVM>
{
    public EngineSmtpServiceVM(string id): base(id)
    {
        IsLoaded = true;
        Legend = "SMTP Service";
    }
    
    /// <summary>
    /// Looked up through the manager each time it is read, returning the SMTP engine feature
    /// currently registered there.
    /// </summary>
    public override ICarbonService Service => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ISmtpEngineService>();

    public override void LoadSettings()
    {
        StartupType = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.SMTP.StartupType; 
    }
}
