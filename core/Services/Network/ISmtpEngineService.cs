using ElviLor.Engine.Service;

namespace ElviLor.Services.Network;

/// <summary>The engine's SMTP server.</summary>
public interface ISmtpEngineService : ICarbonService
{
}
