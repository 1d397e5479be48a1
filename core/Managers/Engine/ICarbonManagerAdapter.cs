namespace ElviLor.Managers.Engine;

/// <summary>The engine's manager: the features and services registered at start.</summary>
public interface ICarbonManagerAdapter
{
    T GetFeature<T>() where T : class;

    CarbonEnvironment Environment { get; }
}
