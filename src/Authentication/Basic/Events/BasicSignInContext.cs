/*
 * Built with the user name and password a Basic request carries; both are fixed at construction
 * and read-only, so an event handler can check them but not alter them before deciding.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;

namespace ElviLor.Web.Authentication.Basic.Events;

/// <summary>The credentials of a Basic request; setting Principal accepts them.</summary>
public class BasicSignInContext : ResultContext<BasicAuthenticationOptions>
{
    public BasicSignInContext(HttpContext context, AuthenticationScheme scheme, BasicAuthenticationOptions options,
        AuthenticationTicket ticket, string userName, string password)
        : base(context, scheme, options)
    {
        UserName = userName;
        Password = password;
    }

    public string UserName { get; }

    public string Password { get; }
}
