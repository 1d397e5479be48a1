/*
 * OpenID Connect event handlers for the engine's sign-in. On token validation they strip protocol
 * claims, optionally merge claims from the userinfo endpoint, and store the raw tokens and an
 * expiry as claims before building a CarbonPrincipal. On redirect they reuse those stored token
 * claims as logout hints, and they turn API-path redirects into 401 responses. Exceptions in
 * either handler are logged and swallowed, so the pipeline continues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;
using ElviLor.Identity;
using ElviLor.Logging;
using IdentityModel;
using IdentityModel.Client;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.AspNetCore.Http;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;

namespace ElviLor.Web.Authentication
{
    public class EngineAuthenticationNotifications : OpenIdConnectEvents
    {
        private readonly EngineAuthenticationOptions _options;

        public EngineAuthenticationNotifications(EngineAuthenticationOptions options)
        {
            _options = options;
            // Assigning the delegates as well means these overrides run whether callers use the
            // virtual methods or the On* properties.
            OnTokenValidated = TokenValidated;
            OnAuthorizationCodeReceived = AuthorizationCodeReceived;
            OnRedirectToIdentityProvider = RedirectToIdentityProvider;
        }

        public override Task RedirectToIdentityProvider(RedirectContext context)
        {
            try
            {
                if (context.ProtocolMessage.RequestType == OpenIdConnectRequestType.Logout)
                {
                    // These claims exist only if TokenValidated added them when the user signed
                    // in.
                    var idTokenHint = context.HttpContext.User.FindFirst("id_token");
                    var accessTokenHint = context.HttpContext.User.FindFirst("access_token");
                    if (idTokenHint != null)
                    {
                        context.ProtocolMessage.IdTokenHint = idTokenHint.Value;
                    }
                    if (accessTokenHint != null)
                    {
                        context.ProtocolMessage.AccessToken = accessTokenHint.Value;
                    }
                }
                else if (context.Request.Path.StartsWithSegments("/api") 
                    && context.Response.StatusCode == StatusCodes.Status200OK)
                {
                    // HandleResponse stops the redirect to the login page, so callers under the
                    // literal "/api" path get a plain 401 instead; ApiRoute from the options is
                    // not consulted.
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    context.HandleResponse();
                }
            }
            catch (Exception ex)
            {
                var e = CarbonLogger.CreateFromException(ex);
                e.Log();
            }
            return Task.FromResult(0);
        }

        public override Task AuthorizationCodeReceived(AuthorizationCodeReceivedContext context)
        {
            return Task.FromResult(0);
        }

        public override Task TokenValidated(TokenValidatedContext context)
        {
            try
            {
                var identity = (ClaimsIdentity) context.Principal.Identity;
                // Drops token-protocol claims such as issuer, audience, timestamps, nonce and hash
                // values, keeping only user claims.
                var claims = new List<Claim>(identity.Claims.Where(c => c.Type != "iss" &&
                                                c.Type != "aud" && c.Type != "nbf" &&
                                                c.Type != "exp" && c.Type != "iat" &&
                                                c.Type != "nonce" && c.Type != "c_hash" &&
                                                c.Type != "at_hash"));


                if (_options.UserInfoUri != null)
                {
                    var userInfoClient = new HttpClient();
                    var userInfoRequest = new UserInfoRequest
                    {
                        Address = _options.UserInfoUri.ToString(),
                        Token = context.ProtocolMessage.AccessToken
                    };
                    // Blocks on the async userinfo call; it runs only when the options carry a
                    // UserInfoUri.
                    var userInfoResult = userInfoClient.GetUserInfoAsync(userInfoRequest).Result;

                    userInfoResult?.Claims?.ToList().ForEach(ui => claims.Add(new Claim(ui.Type, ui.Value, ui.ValueType)));
                }

                // A null token makes the Claim constructor throw, which lands in the catch and
                // leaves the original principal in place.
                claims.Add(new Claim("id_token", context.ProtocolMessage.IdToken));
                claims.Add(new Claim("access_token", context.ProtocolMessage.AccessToken));
                claims.Add(new Claim("expires_at", DateTime.Now.AddSeconds(Convert.ToDouble(context.ProtocolMessage.ExpiresIn)).ToLocalTime().ToString()));
                if (claims.All(x => x.Type != "name"))
                {
                    if (claims.Any(x => x.Type == "preferred_username"))
                    {
                        // Fills a missing "name" claim from preferred_username.
                        claims.Add(new Claim("name", claims.First(x => x.Type == "preferred_username").Value));
                    }
                }

                // Distinct with ClaimComparer removes claims that arrive from both the token and
                // userinfo; the name claim type is given_name when present, otherwise
                // preferred_username.
                var principal = new CarbonPrincipal(
                    new CarbonIdentity(claims.Distinct(new ClaimComparer()), identity.AuthenticationType,
                        claims.Any(x => x.Type == "given_name") ? JwtClaimTypes.GivenName : JwtClaimTypes.PreferredUserName,
                        JwtClaimTypes.Role
                    )
                );
                context.Principal = principal;
            }
            catch (Exception ex)
            {
                var e = CarbonLogger.CreateFromException(ex);
                e.Log();
            }
            return Task.FromResult(0);
        }
    }
#pragma warning restore 1591
}
