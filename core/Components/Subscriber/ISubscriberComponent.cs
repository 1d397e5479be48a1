namespace ElviLor.Components.Subscriber;

/// <summary>The component of a subscriber: its settings are the parameters of its registration.</summary>
public interface ISubscriberComponent : ICarbonComponent
{
}

/// <summary>The subscriber component that the seed data registers.</summary>
public class SubscriberComponent : ISubscriberComponent
{
}
