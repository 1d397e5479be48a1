/*
 * Abstract base for ASP.NET Core middleware; it stores the next RequestDelegate so derived classes
 * can pass requests on.
 */
namespace ElviLor.Web.Middleware;

using Microsoft.AspNetCore.Http;

public abstract class BaseMiddleware : ICarbonMiddleware
{
    #region Protected Fields

    internal readonly RequestDelegate Next;

    #endregion

    #region Protected Constructors

    protected BaseMiddleware(RequestDelegate next)
    {
        Next = next;
    }
    #endregion
}
