using ElviLor.Engine.Service;

namespace ElviLor.Services.Web;

/// <summary>The engine's web server.</summary>
public interface IWebCarbonService : ICarbonService
{
}
