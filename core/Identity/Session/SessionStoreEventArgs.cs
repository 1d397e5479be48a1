namespace ElviLor.Identity.Session;

/// <summary>The session a ticket store has just stored.</summary>
public class SessionStoreEventArgs : EventArgs
{
    public IUserSession Session { get; set; }
}
