using ElviLor.Engine.Service;

namespace ElviLor.Services.Network;

/// <summary>The engine's SMB file server.</summary>
public interface ISMEngineService : ICarbonService
{
}
