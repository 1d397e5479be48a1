namespace ElviLor.Identity.Session;

/// <summary>A session kept by EngineSessionStore.</summary>
public record UserSession(string Key, string UserName, DateTimeOffset? ExpiresUtc) : IUserSession;
