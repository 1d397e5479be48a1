/*
 * Keeps cookie authentication tickets in memory, per store instance, in a concurrent dictionary
 * keyed by random GUID strings, so they do not outlive the process. StoreAsync makes keys,
 * RenewAsync overwrites in place, RetrieveAsync drops an expired ticket only when it is asked for,
 * and RemoveAsync deletes on sign-out.
 */
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;

namespace ElviLor.Identity.Session;

/// <summary>
/// The cookie ticket store: sign-in tickets stay on the server and the cookie carries only their
/// key. Each new session raises OnStore.
/// </summary>
public class EngineSessionStore : ITicketStore
{
    public delegate void StoreHandler(EngineSessionStore store, SessionStoreEventArgs e);

    private readonly ConcurrentDictionary<string, AuthenticationTicket> _tickets = new();

    public event StoreHandler OnStore;

    /// <summary>
    /// Counts only unexpired tickets; expired ones still held are skipped here, not removed.
    /// </summary>
    public int Count => _tickets.Count(t => !Expired(t.Value));

    public Task<string> StoreAsync(AuthenticationTicket ticket)
    {
        // Format N gives 32 hex digits with no hyphens.
        var key = Guid.NewGuid().ToString("N");
        _tickets[key] = ticket;
        // Handlers run synchronously before the key is returned; the user name and expiry may be
        // null.
        OnStore?.Invoke(this, new SessionStoreEventArgs { Session = new UserSession(key, ticket.Principal?.Identity?.Name, ticket.Properties.ExpiresUtc) });
        return Task.FromResult(key);
    }

    public Task RenewAsync(string key, AuthenticationTicket ticket)
    {
        _tickets[key] = ticket;
        return Task.CompletedTask;
    }

    public Task<AuthenticationTicket> RetrieveAsync(string key)
    {
        if (_tickets.TryGetValue(key, out var ticket) && Expired(ticket))
        {
            _tickets.TryRemove(key, out _);
            ticket = null;
        }
        return Task.FromResult(ticket);
    }

    public Task RemoveAsync(string key)
    {
        _tickets.TryRemove(key, out _);
        return Task.CompletedTask;
    }

    /// <summary>
    /// A ticket without an expiry never counts as expired.
    /// </summary>
    private static bool Expired(AuthenticationTicket ticket) =>
        ticket.Properties.ExpiresUtc is { } expires && expires < DateTimeOffset.UtcNow;
}
