namespace ElviLor.Components.RemoteCall;

/// <summary>The component of a remote call: its settings are the parameters of its registration.</summary>
public interface IRemoteCallComponent : ICarbonComponent
{
}

/// <summary>The remote call component that the seed data registers.</summary>
public class RemoteCallComponent : IRemoteCallComponent
{
}
