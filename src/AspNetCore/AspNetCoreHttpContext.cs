using Microsoft.AspNetCore.Http;

namespace ElviLor.Web.AspNetCore;

/// <summary>The HTTP context of the current request, read through the host's IHttpContextAccessor.</summary>
public static class AspNetCoreHttpContext
{
    public static IHttpContextAccessor Accessor { get; set; }

    public static HttpContext Current => Accessor?.HttpContext;
}
