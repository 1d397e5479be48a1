/*
 * For Office clients only, registers a callback that runs just before the response headers go out.
 * By then later middleware and endpoints have set the status, so a 401 or a 302 to a sign-in page
 * can still be rewritten, with the login and return URLs built from the request. Other clients
 * pass through untouched.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;

namespace ElviLor.Web.Authentication.MSOFBA;

/// <summary>
/// MS-OFBA: for an Office client (one that sends X-FORMS_BASED_AUTH_ACCEPTED or an Office user agent), turns a sign-in challenge (401, or a redirect to the login page)
/// into 403 with the headers that make Office open the login page in its own dialog.
/// </summary>
public class MSOFBAuthenticationMiddleware
{
    private const string AcceptedHeader = "X-FORMS_BASED_AUTH_ACCEPTED";
    private readonly RequestDelegate _next;
    private readonly MSOFBAuthenticationOptions _options;

    public MSOFBAuthenticationMiddleware(RequestDelegate next, IOptions<MSOFBAuthenticationOptions> options)
    {
        _next = next;
        _options = options?.Value ?? new MSOFBAuthenticationOptions();
    }

    public async Task Invoke(HttpContext context)
    {
        if (IsOfficeClient(context.Request))
        {
            // Registered before _next runs, because the status is only final once the rest of the
            // pipeline has written it.
            context.Response.OnStarting(() =>
            {
                var response = context.Response;
                if (response.StatusCode == StatusCodes.Status401Unauthorized || IsLoginRedirect(response))
                {
                    var request = context.Request;
                    var origin = $"{request.Scheme}://{request.Host}{request.PathBase}";
                    var returnUrl = origin + request.Path + request.QueryString;
                    var loginUrl = $"{origin}{_options.LoginPath}?{_options.ReturnUrlParameter}={Uri.EscapeDataString(returnUrl)}";
                    response.StatusCode = StatusCodes.Status403Forbidden;
                    // The 302's Location is dropped so the 403 carries no redirect.
                    response.Headers.Remove("Location");
                    response.Headers["X-FORMS_BASED_AUTH_REQUIRED"] = loginUrl;
                    response.Headers["X-FORMS_BASED_AUTH_RETURN_URL"] = returnUrl;
                    response.Headers["X-FORMS_BASED_AUTH_DIALOG_SIZE"] = "800x600";
                }
                return Task.CompletedTask;
            });
        }
        await _next(context);
    }

    private static bool IsOfficeClient(HttpRequest request)
    {
        // The header's presence is enough, whatever its value.
        if (request.Headers.ContainsKey(AcceptedHeader))
            return true;
        var agent = request.Headers.UserAgent.ToString();
        return agent.Contains("Microsoft Office", StringComparison.OrdinalIgnoreCase)
            || agent.Contains("Microsoft-WebDAV-MiniRedir", StringComparison.OrdinalIgnoreCase);
    }

    private bool IsLoginRedirect(HttpResponse response)
    {
        // Only 302 counts; other redirect codes pass unchanged.
        if (response.StatusCode != StatusCodes.Status302Found) return false;
        var location = response.Headers.Location.ToString();
        // With no LoginPath value the test string is /, which almost any Location contains; a
        // Location holding /connect/authorize also counts.
        return location.Contains(_options.LoginPath.Value ?? "/", StringComparison.OrdinalIgnoreCase)
            || location.Contains("/connect/authorize", StringComparison.OrdinalIgnoreCase);
    }
}
