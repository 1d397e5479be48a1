namespace ElviLor.Configuration.Services;

/// <summary>The web server service's settings as an application sees them; nothing reads its members yet.</summary>
public interface IWebServiceConfig
{
}
