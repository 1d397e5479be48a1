namespace ElviLor.Web.Middleware;

/// <summary>Marks a middleware of the engine's request pipeline.</summary>
public interface ICarbonMiddleware
{
}
