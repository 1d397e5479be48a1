namespace ElviLor.Components.Topic;

/// <summary>The component of a topic: its settings are the parameters of its registration.</summary>
public interface ITopicComponent : ICarbonComponent
{
}

/// <summary>The topic component that the seed data registers.</summary>
public class TopicComponent : ITopicComponent
{
}
