/*
 * Presents the SSH engine service's port-forwarding rules as four checkboxes in the edit form.
 * Service looks the live feature up through the manager on each read. LoadSettings copies the
 * startup type and the four ForwardingFilter flags from configuration onto the properties, which
 * the base class stores through Get and Set. The constructor only names the panel, so LoadSettings
 * must run before the flags hold configured values.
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

namespace ElviLor.Web.ViewModel.Engine.Services.Network
{
    public class EngineSshServiceVM : BaseServiceVM<EngineSshServiceVM>
    {
        public EngineSshServiceVM(string id) : base(id)
        {
            IsLoaded = true;
            Legend = "SSH Service";
        }
        public override ICarbonService Service
        { // this is not awesome
            get
            {
                return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ISshEngineService>();
            }
        }
        /// <summary>
        /// Field orders start at 3, and none of these four carries a Group, so they form one
        /// ungrouped block.
        /// </summary>
        [EditField(3, "Can Connect", FieldType.Checkbox, Required = true)]
        public bool ForwardFilterCanConnect
        {
            get => Get<bool>();
            set => Set(value);
        }
        [EditField(4, "Can Listen", FieldType.Checkbox, Required = true)]
        public bool ForwardFilterCanListen
        {
            get => Get<bool>();
            set => Set(value);
        }
        [EditField(5, "Can Forward Agent", FieldType.Checkbox, Required = true)]
        public bool ForwardFilterCanForwardAgent
        {
            get => Get<bool>();
            set => Set(value);
        }
        [EditField(6, "Can Forward X11?", FieldType.Checkbox, Required = true)]
        public bool ForwardFilterCanForwardX11
        {
            get => Get<bool>();
            set => Set(value);
        }

        public override void LoadSettings()
        {
            // The startup type is read first, then the forwarding flags. Each line fetches the
            // manager again, and the booleans are copied, so later configuration changes need
            // another call.
            StartupType = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.SSH.StartupType;

            // Each property maps one to one onto the ForwardingFilter setting of the same name
            // without the ForwardFilter prefix.
            ForwardFilterCanConnect = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.SSH.ForwardingFilter.CanConnect;
            ForwardFilterCanListen = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.SSH.ForwardingFilter.CanListen;
            ForwardFilterCanForwardAgent = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.SSH.ForwardingFilter.CanForwardAgent;
            ForwardFilterCanForwardX11 = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.SSH.ForwardingFilter.CanForwardX11;
        }
    }
}
