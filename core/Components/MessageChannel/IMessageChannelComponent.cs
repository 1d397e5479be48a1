namespace ElviLor.Components.MessageChannel;

/// <summary>The component of a message channel: its settings are the parameters of its registration.</summary>
public interface IMessageChannelComponent : ICarbonComponent
{
}

/// <summary>The message channel component that the seed data registers.</summary>
public class MessageChannelComponent : IMessageChannelComponent
{
}
