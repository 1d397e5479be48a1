namespace ElviLor.Components.MicroService;

/// <summary>The component of a micro-service: its settings are the parameters of its registration.</summary>
public interface IMicroServiceComponent : ICarbonComponent
{
}

/// <summary>The micro-service component that the seed data registers.</summary>
public class MicroServiceComponent : IMicroServiceComponent
{
}
