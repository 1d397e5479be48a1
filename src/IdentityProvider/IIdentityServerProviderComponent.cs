/*
 * Extends the identity provider contract with a step that registers this provider on an
 * authentication builder, given sign-in scheme and parameters.
 */
using System.Collections.Generic;
using ElviLor.Components.IdentityProvider;

using Microsoft.AspNetCore.Authentication;

namespace ElviLor.Web.IdentityProvider
{
    public interface IIdentityServerProviderComponent : IIdentityProviderComponent
    {
        AuthenticationBuilder ConfigureProvider(AuthenticationBuilder app, string signInAsType,
            IDictionary<string, object> parameters);
    }
}
