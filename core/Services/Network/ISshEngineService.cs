using ElviLor.Engine.Service;

namespace ElviLor.Services.Network;

/// <summary>The engine's SSH server.</summary>
public interface ISshEngineService : ICarbonService
{
}
