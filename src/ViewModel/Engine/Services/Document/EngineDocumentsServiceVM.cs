/*
 * Exposes the documents engine service to the web edit view. The constructor names the panel,
 * Service looks the running feature up through the manager, and LoadSettings copies only the
 * configured startup type. The class declares no editable fields of its own.
 */
using ElviLor.Configuration.Services;
using ElviLor.Web.ViewModel.Attributes.Edit;
using ElviLor.Web.ViewModel.Enums;
using ElviLor.Engine.Service;
using ElviLor.Managers.Engine;
using ElviLor.Services.Network;
using ElviLor.Services.Presence;
using ElviLor.Services.Presence.Logins;
using ElviLor.Services.WebSocket;
using ElviLor.Web.ViewModel.Base.Service;
using ElviLor.Web.ViewModel.Base.Service.EngineStatus;
using ElviLor.Abstractions.Managers;
using ElviLor.Services.Documents;

namespace ElviLor.Web.ViewModel.Engine.Services.Document
{
    public class EngineDocumentsServiceVM : BaseServiceVM<EngineDocumentsServiceVM>
    {
        public EngineDocumentsServiceVM(string id) : base(id)
        {
            IsLoaded = true;
            Legend = "Documents Service";
        }
        public override ICarbonService Service
        { // this is not awesome
            get
            {
                // Resolved again on every read through the manager rather than cached, so it
                // returns whatever feature is registered at that moment.
                return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDocumentsEngineService>();
            }
        }
        public override void LoadSettings()
        {
            StartupType = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Documents.StartupType;
        }
    }
}
