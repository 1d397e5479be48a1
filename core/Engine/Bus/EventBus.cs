namespace ElviLor.Engine.Bus;

/// <summary>The engine's events: each event published reaches the handlers of its type.</summary>
public class EventBus
{
    private readonly List<IEventHandler> _handlers = new();

    public void Add(IEventHandler handler)
    {
        lock (_handlers)
            _handlers.Add(handler);
    }

    public void Publish(object e)
    {
        IEventHandler[] handlers;
        lock (_handlers)
            handlers = _handlers.ToArray();
        foreach (var handler in handlers.Where(x => x.Handles(e)))
        {
            try
            {
                handler.Handle(e);
            }
            catch (Exception ex)
            {
                Logging.CarbonLogger.LogException(ex);
            }
        }
    }
}

/// <summary>A handler of the events of the bus.</summary>
public interface IEventHandler
{
    bool Handles(object e);

    void Handle(object e);
}

/// <summary>Hands the events of type T to a delegate.</summary>
public class DelegateEventHandler<T> : IEventHandler
{
    private readonly Action<T> _action;

    public DelegateEventHandler(Action<T> action) => _action = action;

    public bool Handles(object e) => e is T;

    public void Handle(object e) => _action((T)e);
}
