using ElviLor.Abstractions.Types;

namespace ElviLor.Web;

/// <summary>The session objects of the current browser sessions, found by the session's key.</summary>
public interface ISessionCache
{
    event SessionStartHandler OnSessionStart;

    ISessionObject Get();

    ISessionObject Get(GuidString reference);

    GuidString Set(ISessionObject sessionObject);

    void AddOrUpdate(GuidString reference, ISessionObject sessionObject);

    void Remove(GuidString reference);
}
