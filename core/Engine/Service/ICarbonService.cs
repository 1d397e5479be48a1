using ElviLor.Managers.Engine;

namespace ElviLor.Engine.Service;

/// <summary>A service the engine starts and stops.</summary>
public interface ICarbonService
{
    DateTime? Started { get; }

    bool IsStarted { get; }

    Task<bool> StartAsync(ICarbonManagerAdapter manager);

    Task<bool> StopAsync(ICarbonManagerAdapter manager);
}
