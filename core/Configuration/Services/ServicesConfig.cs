/*
 * Holds the engine's service settings as a tree of plain classes. EngineConfig holds
 * ServicesConfig, which has one ServiceConfig or subclass per service; the subclasses add SSH
 * forwarding rules, broker protocols and scheduler options. Each nested object starts as a new
 * instance, so a settings section that leaves one out still yields a non-null object with its
 * defaults.
 */
namespace ElviLor.Configuration.Services;

/// <summary>The engine's settings (the "Config" section of the host's settings).</summary>
public class EngineConfig
{
    public ServicesConfig Services { get; set; } = new();
}

/// <summary>The settings of each engine service.</summary>
public class ServicesConfig
{
    public ServiceConfig Documents { get; set; } = new();

    public ServiceConfig SMB { get; set; } = new();

    public ServiceConfig SMTP { get; set; } = new();

    public SshServiceConfig SSH { get; set; } = new();

    public ServiceConfig Web { get; set; } = new();

    public MessagingServiceConfig Messaging { get; set; } = new();

    public SchedulerServiceConfig Scheduler { get; set; } = new();
}

/// <summary>A service's start-up type and the address it listens on.</summary>
public class ServiceConfig
{
    /// <summary>
    /// Unset, this is Manual, the first member of StartupType.
    /// </summary>
    public StartupType StartupType { get; set; }

    /// <summary>
    /// Defaults to the loopback address, so a service whose settings give no host name listens on
    /// the local machine only.
    /// </summary>
    public string HostName { get; set; } = "127.0.0.1";

    public int Port { get; set; }
}

/// <summary>The SSH service's settings.</summary>
public class SshServiceConfig : ServiceConfig
{
    public ForwardingFilterConfig ForwardingFilter { get; set; } = new();
}

/// <summary>What SSH port forwarding allows.</summary>
public class ForwardingFilterConfig
{
    /// <summary>
    /// All four flags default to false, so forwarding allows nothing until settings turn a flag on.
    /// </summary>
    public bool CanConnect { get; set; }

    public bool CanListen { get; set; }

    public bool CanForwardAgent { get; set; }

    public bool CanForwardX11 { get; set; }
}

/// <summary>The messaging broker's settings.</summary>
public class MessagingServiceConfig : ServiceConfig
{
    public MessagingFeaturesConfig Features { get; set; } = new();
}

/// <summary>The broker's protocols.</summary>
public class MessagingFeaturesConfig
{
    public MessagingFeatureConfig UDP { get; set; } = new();

    public MessagingFeatureConfig MULTICAST { get; set; } = new();

    public MessagingFeatureConfig AMQP { get; set; } = new();

    public MessagingFeatureConfig WebSocket { get; set; } = new();

    public MessagingFeatureConfig Stomp { get; set; } = new();

    public MessagingFeatureConfig XMPP { get; set; } = new();

    public MessagingFeatureConfig MQTT { get; set; } = new();
}

/// <summary>One protocol of the broker.</summary>
public class MessagingFeatureConfig
{
    /// <summary>
    /// Both default to false, so every protocol stays off unless its settings enable it.
    /// </summary>
    public bool Enable { get; set; }

    public bool EnableNIO { get; set; }
}

/// <summary>The scheduler's settings.</summary>
public class SchedulerServiceConfig : ServiceConfig
{
    /// <summary>
    /// ThreadPool and MisfireThreshold are strings ("5", "60000"), so a reader that needs numbers
    /// has to parse them.
    /// </summary>
    public string ThreadPool { get; set; } = "5";

    public string ThreadPriority { get; set; } = "Normal";

    public string BindingName { get; set; }

    public bool EnableOnCluster { get; set; }

    public string ChannelType { get; set; }

    public bool IsProxyServer { get; set; }

    public string ProxyServer { get; set; }

    public string MisfireThreshold { get; set; } = "60000";
}
