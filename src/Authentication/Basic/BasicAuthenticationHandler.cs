/*
 * Authenticates requests that carry an HTTP Basic Authorization header. The handler decodes the
 * Base64 user:password payload, passes the name and password to Events.SignInAsync through a
 * BasicSignInContext, and turns any principal set there into a ticket. Any exception becomes a
 * failed result, and forbidden responses add a realm challenge.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using ElviLor.Web.Authentication.Basic.Events;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;

namespace ElviLor.Web.Authentication.Basic
{
#pragma warning disable 1591

    public class BasicAuthenticationHandler : AuthenticationHandler<BasicAuthenticationOptions>
    {
        public BasicAuthenticationHandler(IOptionsMonitor<BasicAuthenticationOptions> options,
            ILoggerFactory logger, System.Text.Encodings.Web.UrlEncoder encoder,
            ISystemClock clock)
            : base(options, logger, encoder, clock)
        {
           
        }

        /// <summary>
        /// Casts the base Events object, so an events instance of any other type makes this getter
        /// throw InvalidCastException.
        /// </summary>
        protected new BasicAuthenticationEvents Events
        {
            get => (BasicAuthenticationEvents)base.Events;
            set => base.Events = value;
        }

        protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            AuthenticationTicket ticket = null;
            try
            {
                StringValues authorizationValue = Request.Headers["Authorization"];

                if(IsBasicAuthentication(authorizationValue))
                {
                    NetworkCredential creds = DecodeCredentials(authorizationValue);

                    var signInContext = new BasicSignInContext(Context, Scheme, Options, ticket, creds.UserName, creds.Password);

                    await Events.SignInAsync(signInContext)
                        .ConfigureAwait(false);

                    // If no event handler sets Principal, ticket stays null and the result is
                    // NoResult, which lets other schemes still authenticate the request.
                    if(signInContext.Principal != null)
                    {
                        ticket = new AuthenticationTicket(signInContext.Principal, new AuthenticationProperties(), "Basic" );
                    }
                }

                return ticket == null ? AuthenticateResult.NoResult() : AuthenticateResult.Success(ticket);

            }
            catch(Exception ex)
            {
                // Malformed headers end up here too: invalid Base64, a payload with no colon
                // (userPass[1] is out of range), or a header shorter than five characters.
                return AuthenticateResult.Fail(ex);
            }
        }

        protected override Task HandleForbiddenAsync(AuthenticationProperties properties)
        {
            Response.Headers.Add("WWW-Authenticate", $"Basic realm=\"{Options.Realm}\"");
            return base.HandleForbiddenAsync(properties);
        }

        bool IsBasicAuthentication(string header)
        {
           // A missing header converts to a null string, so the null-conditional yields null and
           // the check is false; the comparison ignores case, so "BASIC" also matches.
           return "basic".Equals(header?.Substring(0, 5), StringComparison.OrdinalIgnoreCase);
        }

        NetworkCredential DecodeCredentials(string header)
        {
            var clearBytes = Convert.FromBase64String(header.Substring(6));
            var userPass = Encoding.UTF8
                .GetString(clearBytes)
                .Split(new[] { ':' }, 2);


            var domainSplit = userPass[0].IndexOf('\\');

            var credentials = new NetworkCredential
            {
                UserName = domainSplit >= 0
                    ? userPass[0].Remove(0, domainSplit + 1)
                    : userPass[0],
                Password = userPass[1]
            };

            return credentials;
        }
    }
}
#pragma warning restore 1591
