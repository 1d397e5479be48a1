/*
 * Presents the messaging engine service as an editable form. The EditGroup attributes on the class
 * declare seven protocol sections, and each protocol's properties join one of them through the
 * matching Group text; HostName and Port carry no group. Service resolves the live feature from
 * the manager on each read. Every edit property keeps its value through the base class's Get and
 * Set instead of a field here. The constructor sets only IsLoaded and Legend, so LoadSettings has
 * to run before the properties hold configuration values.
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
using ElviLor.Services.Messaging;

namespace ElviLor.Web.ViewModel.Engine.Services.Messaging
{
    /// <summary>
    /// Section indices run 0 to 6. These names must match the Group strings on the fields letter
    /// for letter, since that text is the only link between a field and its section.
    /// </summary>
    [EditGroup(0, "UDP")]
    [EditGroup(1, "Multicast")]
    [EditGroup(2, "AMQP")]
    [EditGroup(3, "Web Socket")]
    [EditGroup(4, "Stomp")]
    [EditGroup(5, "XMPP")]
    [EditGroup(6, "MQTT")]
    public class EngineMessagingServiceVM : BaseServiceVM<EngineMessagingServiceVM>
    {
        public EngineMessagingServiceVM(string id) : base(id)
        {
            IsLoaded = true;
            Legend = "Messaging Service";
        }
        public override ICarbonService Service
        { // this is not awesome
            get
            {
                // Asks the manager on every read instead of caching the feature, the same pattern
                // the other engine service view models use.
                return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IMessagingEngineService>();
            }
        }
        /// <summary>
        /// Has no Group, so it sits outside the seven protocol sections. Required marks it as
        /// mandatory for the edit view.
        /// </summary>
        [EditField(1, "Host Name", FieldType.TextInput, Required = true)]
        public string HostName
        {
            get => Get<string>();
            set => Set(value);
        }
        /// <summary>
        /// Min 0 and Max 65535 span the full 16-bit port range. Decimals 0 and the five-digit
        /// format keep the value a whole number of at most five digits, for example 65535.
        /// </summary>
        [EditField(2, "Port", FieldType.Number, Required = true, Max = 65535, Min = 0, Step = 1)]
        [EditFieldConfig("decimals", "0")]
        [EditFieldConfig("format", "'#####'")]
        public int Port
        {
            get => Get<int>();
            set => Set(value);
        }
        /// <summary>
        /// Each protocol follows one pattern: an Enable checkbox, for some protocols an NIO or SSL
        /// checkbox, and a port number, all tagged with that protocol's Group.
        /// </summary>
        [EditField(3, "Enable UDP", FieldType.Checkbox, Required = true, Group = "UDP")]
        public bool EnableUdp
        {
            get => Get<bool>();
            set => Set(value);
        }
        /// <summary>
        /// Uses the same 0 to 65535 range and whole-number display as Port. The same three
        /// attributes repeat on every protocol port below.
        /// </summary>
        [EditField(3, "UDP Port", FieldType.Number, Required = true, Max = 65535, Min = 0, Step = 1, Group = "UDP")]
        [EditFieldConfig("decimals", "0")]
        [EditFieldConfig("format", "'#####'")]
        public int UdpPort
        {
            get => Get<int>();
            set => Set(value);
        }
        [EditField(4, "Enable Multicast", FieldType.Checkbox, Required = true, Group = "Multicast")]
        public bool EnableMulticast
        {
            get => Get<bool>();
            set => Set(value);
        }
        [EditField(5, "Multicast Port", FieldType.Number, Required = true, Max = 65535, Min = 0, Step = 1, Group = "Multicast")]
        [EditFieldConfig("decimals", "0")]
        [EditFieldConfig("format", "'#####'")]
        public int MulticastPort
        {
            get => Get<int>();
            set => Set(value);
        }
        [EditField(3, "Enable AMQP", FieldType.Checkbox, Required = true, Group = "AMQP")]
        public bool EnableAmqp
        {
            get => Get<bool>();
            set => Set(value);
        }
        /// <summary>
        /// NIO switches exist only for AMQP, Stomp, XMPP and MQTT. UDP, Multicast and Web Socket
        /// have just an enable switch and a port.
        /// </summary>
        [EditField(4, "Enable AMQP NIO", FieldType.Checkbox, Required = true, Group = "AMQP")]
        public bool EnableAmqpNio
        {
            get => Get<bool>();
            set => Set(value);
        }
        /// <summary>
        /// SSL is offered as a switch for AMQP alone.
        /// </summary>
        [EditField(5, "Enable AMQP SSL", FieldType.Checkbox, Required = true, Group = "AMQP")]
        public bool EnableAmqpSsl
        {
            get => Get<bool>();
            set => Set(value);
        }
        [EditField(6, "AMQP Port", FieldType.Number, Required = true, Max = 65535, Min = 0, Step = 1, Group = "AMQP")]
        [EditFieldConfig("decimals", "0")]
        [EditFieldConfig("format", "'#####'")]
        public int AmqpPort
        {
            get => Get<int>();
            set => Set(value);
        }
        [EditField(7, "Enable Web Socket", FieldType.Checkbox, Required = true, Group = "Web Socket")]
        public bool EnableWebSocket
        {
            get => Get<bool>();
            set => Set(value);
        }
        [EditField(8, "Web Socket Port", FieldType.Number, Required = true, Max = 65535, Min = 0, Step = 1, Group = "Web Socket")]
        [EditFieldConfig("decimals", "0")]
        [EditFieldConfig("format", "'#####'")]
        public int WebSocketPort
        {
            get => Get<int>();
            set => Set(value);
        }
        [EditField(9, "Enable Stomp", FieldType.Checkbox, Required = true, Group = "Stomp")]
        public bool EnableStomp
        {
            get => Get<bool>();
            set => Set(value);
        }
        [EditField(10, "Enable Stomp NIO", FieldType.Checkbox, Required = true, Group = "Stomp")]
        public bool EnableStompNio
        {
            get => Get<bool>();
            set => Set(value);
        }
        [EditField(11, "Stomp Port", FieldType.Number, Required = true, Max = 65535, Min = 0, Step = 1, Group = "Stomp")]
        [EditFieldConfig("decimals", "0")]
        [EditFieldConfig("format", "'#####'")]
        public int StompPort
        {
            get => Get<int>();
            set => Set(value);
        }
        [EditField(12, "Enable XMPP", FieldType.Checkbox, Required = true, Group = "XMPP")]
        public bool EnableXmpp
        {
            get => Get<bool>();
            set => Set(value);
        }
        [EditField(13, "Enable XMPP NIO", FieldType.Checkbox, Required = true, Group = "XMPP")]
        public bool EnableXmppNio
        {
            get => Get<bool>();
            set => Set(value);
        }
        [EditField(14, "XMPP Port", FieldType.Number, Required = true, Max = 65535, Min = 0, Step = 1, Group = "XMPP")]
        [EditFieldConfig("decimals", "0")]
        [EditFieldConfig("format", "'#####'")]
        public int XmppPort
        {
            get => Get<int>();
            set => Set(value);
        }
        [EditField(15, "Enable MQTT", FieldType.Checkbox, Required = true, Group = "MQTT")]
        public bool EnableMqtt
        {
            get => Get<bool>();
            set => Set(value);
        }
        [EditField(16, "Enable MQTT NIO", FieldType.Checkbox, Required = true, Group = "MQTT")]
        public bool EnableMqttNio
        {
            get => Get<bool>();
            set => Set(value);
        }
        [EditField(17, "MQTT Port", FieldType.Number, Required = true, Max = 65535, Min = 0, Step = 1, Group = "MQTT")]
        [EditFieldConfig("decimals", "0")]
        [EditFieldConfig("format", "'#####'")]
        public int MqttPort
        {
            get => Get<int>();
            set => Set(value);
        }

        /// <summary>
        /// Reads the startup type, the host name and port, and the enable switches. Every protocol
        /// port keeps its default (0) until something else assigns it. Because Required is true and
        /// the minimum is 0, a port of 0 still passes the range rule.
        /// </summary>
        public override void LoadSettings()
        {
            // Each line calls GetManager() again and walks Config.Services.Messaging from the top.
            // The values are copied onto the properties once, so later configuration edits appear
            // only after another LoadSettings call.
            StartupType = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Messaging.StartupType;
            HostName = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Messaging.HostName;
            Port = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Messaging.Port;
            // Enable switches come from Features, one sub-object per protocol holding Enable and,
            // where offered, EnableNIO. Those sub-objects use their own casing, such as UDP,
            // MULTICAST and WebSocket, which differs from the property names here.
            EnableUdp = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Messaging.Features.UDP.Enable;
            EnableMulticast = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Messaging.Features.MULTICAST.Enable;
            EnableAmqp = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Messaging.Features.AMQP.Enable;
            EnableAmqpNio = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Messaging.Features.AMQP.EnableNIO;
            EnableWebSocket = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Messaging.Features.WebSocket.Enable;
            EnableStomp = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Messaging.Features.Stomp.Enable;
            EnableStompNio = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Messaging.Features.Stomp.EnableNIO;
            EnableXmpp = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Messaging.Features.XMPP.Enable;
            EnableXmppNio = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Messaging.Features.XMPP.EnableNIO;
            EnableMqtt = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Messaging.Features.MQTT.Enable;
            EnableMqttNio = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Messaging.Features.MQTT.EnableNIO;
        }
    }
}
