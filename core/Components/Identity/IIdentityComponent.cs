namespace ElviLor.Components.Identity;

/// <summary>The component of a identity: its settings are the parameters of its registration.</summary>
public interface IIdentityComponent : ICarbonComponent
{
}

/// <summary>The identity component that the seed data registers.</summary>
public class IdentityComponent : IIdentityComponent
{
}
