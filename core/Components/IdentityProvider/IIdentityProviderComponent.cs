namespace ElviLor.Components.IdentityProvider;

/// <summary>The component of a identity provider: its settings are the parameters of its registration.</summary>
public interface IIdentityProviderComponent : ICarbonComponent
{
}

/// <summary>The identity provider component that the seed data registers.</summary>
public class IdentityProviderComponent : IIdentityProviderComponent
{
}
