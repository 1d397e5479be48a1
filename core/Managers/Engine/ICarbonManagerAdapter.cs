namespace ElviLor.Managers.Engine;

/// <summary>The engine's manager: the features and services registered at start, its settings and its event bus.</summary>
public interface ICarbonManagerAdapter
{
    T GetFeature<T>() where T : class;

    Configuration.Services.EngineConfig Config { get; }

    ElviLor.Engine.Bus.EventBus EventBus { get; }
    CarbonEnvironment Environment { get; }
}
