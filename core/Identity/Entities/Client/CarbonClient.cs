/*
 * Client record that holds sign-in settings, token lifetimes and the child lists of scopes,
 * redirect addresses, grant types and secrets. Those children point back to it through ClientGuid,
 * and IdentityDbContext ties them together.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Identity.Entities.Client;

/// <summary>An application that signs users in through the identity provider.</summary>
public class CarbonClient : IEntity
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public string ClientId { get; set; }

    public string ClientName { get; set; }

    public string ClientUri { get; set; }

    public string LogoUri { get; set; }

    /// <summary>
    /// Enabled, local login and remembered consent start on; the other flags start off.
    /// </summary>
    public bool Enabled { get; set; } = true;

    public bool EnableLocalLogin { get; set; } = true;

    public bool RequireConsent { get; set; }

    public bool AllowRememberConsent { get; set; } = true;

    public bool AllowOfflineAccess { get; set; }

    public bool AllowAccessTokensViaBrowser { get; set; }

    public bool AlwaysIncludeUserClaimsInIdToken { get; set; }

    public bool IncludeJwtId { get; set; }

    /// <summary>
    /// AccessTokenType stays 0 unless set.
    /// </summary>
    public int AccessTokenType { get; set; }

    /// <summary>
    /// The lifetimes start at fixed defaults and keep them unless set.
    /// </summary>
    public int AccessTokenLifetime { get; set; } = 3600;

    public int IdentityTokenLifetime { get; set; } = 300;

    public int AuthorizationCodeLifetime { get; set; } = 300;

    public int AbsoluteRefreshTokenLifetime { get; set; } = 2592000;

    public int SlidingRefreshTokenLifetime { get; set; } = 1296000;

    /// <summary>
    /// The lists start empty, so a new client can take children before it is saved.
    /// </summary>
    public ICollection<CarbonClientScope> AllowedScopes { get; set; } = new List<CarbonClientScope>();

    public ICollection<CarbonClientRedirectUri> RedirectUris { get; set; } = new List<CarbonClientRedirectUri>();

    public ICollection<CarbonClientPostLogoutRedirectUri> PostLogoutRedirectUris { get; set; } = new List<CarbonClientPostLogoutRedirectUri>();

    public ICollection<CarbonClientCustomGrantType> AllowedGrantTypes { get; set; } = new List<CarbonClientCustomGrantType>();

    public ICollection<CarbonClientSecret> ClientSecrets { get; set; } = new List<CarbonClientSecret>();
}
