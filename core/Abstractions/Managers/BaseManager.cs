namespace ElviLor.Abstractions.Managers;

/// <summary>Hands out the one <typeparamref name="TImpl"/> of the process as its adapter interface.</summary>
public class BaseManager<TAdapter, TImpl> where TImpl : TAdapter, new()
{
    private static readonly Lazy<TImpl> s_manager = new(() => new TImpl());

    public static TAdapter GetManager() => s_manager.Value;
}
