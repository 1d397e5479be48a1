namespace ElviLor.Web;

/// <summary>Handles the start of a signed-in user's session.</summary>
public delegate void SessionStartHandler(object sender, SessionCacheEventArgs e);
