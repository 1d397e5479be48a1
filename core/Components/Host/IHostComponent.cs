namespace ElviLor.Components.Host;

/// <summary>The component of a host: its settings are the parameters of its registration.</summary>
public interface IHostComponent : ICarbonComponent
{
}

/// <summary>The host component that the seed data registers.</summary>
public class HostComponent : IHostComponent
{
}
