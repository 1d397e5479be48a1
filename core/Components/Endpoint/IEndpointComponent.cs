namespace ElviLor.Components.Endpoint;

/// <summary>The component of a endpoint: its settings are the parameters of its registration.</summary>
public interface IEndpointComponent : ICarbonComponent
{
}

/// <summary>The endpoint component that the seed data registers.</summary>
public class EndpointComponent : IEndpointComponent
{
}
