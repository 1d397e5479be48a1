// Stand-ins for the SMTP, SMB, SSH, messaging-broker and web servers: each is a ListenerService on
// the port of its own settings section (Config:Services:SMTP, SMB, SSH, Messaging, Web).
using ElviLor.Configuration.Services;
using ElviLor.Managers.Engine;
using ElviLor.Services.Messaging;
using ElviLor.Services.Network;
using ElviLor.Services.Web;

namespace ElviLor.Stubs;

/// <summary>Stands in for the SMTP server.</summary>
public class SmtpStandIn : ListenerService, ISmtpEngineService
{
    protected override ServiceConfig Settings(ICarbonManagerAdapter manager) => manager.Config.Services.SMTP;
}

/// <summary>Stands in for the SMB file server.</summary>
public class SmbStandIn : ListenerService, ISMEngineService
{
    protected override ServiceConfig Settings(ICarbonManagerAdapter manager) => manager.Config.Services.SMB;
}

/// <summary>Stands in for the SSH server.</summary>
public class SshStandIn : ListenerService, ISshEngineService
{
    protected override ServiceConfig Settings(ICarbonManagerAdapter manager) => manager.Config.Services.SSH;
}

/// <summary>Stands in for the messaging broker.</summary>
public class MessagingStandIn : ListenerService, IMessagingEngineService
{
    protected override ServiceConfig Settings(ICarbonManagerAdapter manager) => manager.Config.Services.Messaging;
}

/// <summary>Stands in for the web server.</summary>
public class WebServerStandIn : ListenerService, IWebCarbonService
{
    protected override ServiceConfig Settings(ICarbonManagerAdapter manager) => manager.Config.Services.Web;
}
