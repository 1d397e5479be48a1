/*
 * Settings for engine OpenID Connect sign-in. The Uri constructor derives the redirect, userinfo,
 * discovery and token endpoints from one authority, after the parameterless constructor sets the
 * scopes, response types, "Cookies" type and notifications.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;

using ElviLor.Extensions;

namespace ElviLor.Web.Authentication
{
    public class EngineAuthenticationOptions
    {
        public EngineAuthenticationOptions(string authorityUri)
            : this(new Uri(authorityUri))
        {

        }

        public EngineAuthenticationOptions(Uri authorityUri)
            : this()
        {
            Authority = authorityUri;
            RedirectUri = authorityUri;
            PostLogoutRedirectUri = authorityUri;
            // The notifications object already holds a reference to this instance, so it reads
            // this UserInfoUri when tokens are validated; the parameterless constructor leaves it
            // null, which skips the userinfo call.
            UserInfoUri = authorityUri.Combine("/connect/userinfo");
            ConfigurationUri = authorityUri.Combine("/.well-known/openid-configuration");
            TokenEndpointUri = authorityUri.Combine("/connect/token");
        }

        public EngineAuthenticationOptions()
        {
            Audiences = new List<string>();
            AuthenticationType = "Cookies";
            ResponseTypes = new List<string> { "code", "id_token", "token" };
            Scopes = new List<string> { "openid", "email", "profile", "read", "write", "offline_access", "idmgr", "roles" };
            ApiRoute = "/api";
            // Passes this object itself, so later changes to these options are visible to the
            // notifications.
            AuthenticationNotifications = new EngineAuthenticationNotifications(this);
        }

        public ITicketStore SessionStore { get; set; }

        public IList<string> Scopes { get; set; }

        public IList<string> ResponseTypes { get; set; }

        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string AuthenticationType { get; set; }
        public string ApiRoute { get; set; }

        public List<string> Audiences { get; set; }

        public Uri Authority { get; set; }

        public Uri RedirectUri { get; set; }

        public Uri PostLogoutRedirectUri { get; set; }

        public Uri UserInfoUri { get; set; }

        public Uri TokenEndpointUri { get; set; }

        public Uri ConfigurationUri { get; set; }

        public OpenIdConnectEvents AuthenticationNotifications { get; set; }

        public JwtBearerEvents BearerNotifications { get; set; }
    }
}
