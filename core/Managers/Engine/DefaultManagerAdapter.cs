using System.Collections.Concurrent;

namespace ElviLor.Managers.Engine;

/// <summary>The engine's manager of this process; the host registers each feature once at start.</summary>
public class DefaultManagerAdapter : ICarbonManagerAdapter
{
    private readonly ConcurrentDictionary<Type, object> _features = new();

    public T GetFeature<T>() where T : class => _features.TryGetValue(typeof(T), out var feature) ? (T)feature : null;

    public Configuration.Services.EngineConfig Config { get; set; } = new();

    public ElviLor.Engine.Bus.EventBus EventBus { get; } = new();
    public CarbonEnvironment Environment { get; } = new();

    public void AddFeature<T>(T feature) where T : class => _features[typeof(T)] = feature;
}
