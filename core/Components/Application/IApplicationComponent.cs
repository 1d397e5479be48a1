namespace ElviLor.Components.Application;

/// <summary>The component of a application: its settings are the parameters of its registration.</summary>
public interface IApplicationComponent : ICarbonComponent
{
}

/// <summary>The application component that the seed data registers.</summary>
public class ApplicationComponent : IApplicationComponent
{
}
