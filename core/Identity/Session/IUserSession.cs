namespace ElviLor.Identity.Session;

/// <summary>A signed-in user's session as the ticket store keeps it.</summary>
public interface IUserSession
{
    string Key { get; }

    string UserName { get; }

    DateTimeOffset? ExpiresUtc { get; }
}
