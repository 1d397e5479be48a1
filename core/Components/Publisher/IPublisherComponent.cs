namespace ElviLor.Components.Publisher;

/// <summary>The component of a publisher: its settings are the parameters of its registration.</summary>
public interface IPublisherComponent : ICarbonComponent
{
}

/// <summary>The publisher component that the seed data registers.</summary>
public class PublisherComponent : IPublisherComponent
{
}
