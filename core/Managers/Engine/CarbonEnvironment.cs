namespace ElviLor.Managers.Engine;

/// <summary>The engine's surroundings on this machine: the folders it works in.</summary>
public class CarbonEnvironment
{
    public CarbonLocations Locations { get; } = new();
}
