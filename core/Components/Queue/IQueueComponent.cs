namespace ElviLor.Components.Queue;

/// <summary>The component of a queue: its settings are the parameters of its registration.</summary>
public interface IQueueComponent : ICarbonComponent
{
}

/// <summary>The queue component that the seed data registers.</summary>
public class QueueComponent : IQueueComponent
{
}
