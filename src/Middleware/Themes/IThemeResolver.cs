/*
 * Resolves, asynchronously, a theme context from an HTTP request's context.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace ElviLor.Web.Middleware.Themes
{
    public interface IThemeResolver<TTheme>
    {
        Task<ThemeContext<TTheme>> ResolveAsync(HttpContext context);
    }
}
