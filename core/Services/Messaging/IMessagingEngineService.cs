using ElviLor.Engine.Service;

namespace ElviLor.Services.Messaging;

/// <summary>The engine's messaging broker.</summary>
public interface IMessagingEngineService : ICarbonService
{
}
