namespace ElviLor.Configuration;

/// <summary>When a service or application starts.</summary>
public enum StartupType
{
    Manual,
    Automatic,
    WebApplication
}
