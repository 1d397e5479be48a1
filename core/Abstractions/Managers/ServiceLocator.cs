using Microsoft.Extensions.DependencyInjection;

namespace ElviLor.Abstractions.Managers;

/// <summary>Builds objects with the services of the program; the host hands over its provider at start.</summary>
public class ServiceLocator
{
    public static ServiceLocator Current { get; } = new();

    public IServiceProvider Provider { get; set; }

    /// <summary>The registered service, or a new instance whose constructor takes registered services.</summary>
    public T GetInstance<T>() => Provider is null ? Activator.CreateInstance<T>() : ActivatorUtilities.GetServiceOrCreateInstance<T>(Provider);
}
