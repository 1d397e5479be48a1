/*
 * Middleware that answers a request with the component its path names in Config. It sends the
 * component's content as "text/x-vue", or a 404 with an empty body when none matches.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace ElviLor.Web.Vue.Config;

/// <summary>Answers a .vue request with the embedded component of that name, or 404.</summary>
public class Handler
{
    private readonly RequestDelegate _next;
    private readonly Config _config;

    public Handler(RequestDelegate next, Config config)
    {
        _next = next;
        _config = config;
    }

    public async Task Invoke(HttpContext context, IVueContext vue)
    {
        var component = _config.Find(context.Request.Path.Value);
        // The Vue context is filled before the check, so it records the request and a null
        // ViewModel even when the answer is 404.
        vue.HttpContext = context;
        vue.Method = context.Request.Method;
        vue.ViewModel = component;
        if (component == null)
        {
            context.Response.StatusCode = StatusCodes.Status404NotFound;
            return;
        }
        context.Response.ContentType = "text/x-vue; charset=utf-8";
        await context.Response.WriteAsync(component.Content);
    }
}
