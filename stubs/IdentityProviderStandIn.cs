// Stands in for the outside OpenID Connect identity provider (an IdentityServer-style authority),
// which can't be had here. It really listens on a loopback address and serves discovery, the
// signing key, authorize (a sign-in form checked by the given credential check), token, user info
// and end session; its tokens are RS256 JWTs signed with a key made at start.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace ElviLor.Stubs;

/// <summary>A plain OpenID Connect provider on a loopback address, for sign-ins through the first commit's events.</summary>
public sealed class IdentityProviderStandIn : IAsyncDisposable
{
    private readonly WebApplication _app;
    private readonly Func<string, string, ClaimsPrincipal> _checkCredentials;
    private readonly ConcurrentDictionary<string, (ClaimsPrincipal User, string ClientId, string Nonce)> _codes = new();
    private readonly JsonWebTokenHandler _tokens = new();

    public IdentityProviderStandIn(Func<string, string, ClaimsPrincipal> checkCredentials, string url = "http://127.0.0.1:0")
    {
        _checkCredentials = checkCredentials;
        var rsa = RSA.Create(2048);
        var request = new CertificateRequest("CN=ElviLor identity provider stand-in", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        SigningCertificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
        Key = new X509SecurityKey(SigningCertificate);

        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls(url);
        _app = builder.Build();
        _app.MapGet("/.well-known/openid-configuration", Discovery);
        _app.MapGet("/.well-known/jwks", () => Results.Json(new { keys = new[] { JsonWebKeyConverter.ConvertFromX509SecurityKey(Key, true) } }));
        _app.MapGet("/connect/authorize", SignInForm);
        _app.MapPost("/connect/authorize", Authorize);
        _app.MapPost("/connect/token", Token);
        _app.MapGet("/connect/userinfo", UserInfo);
        _app.MapGet("/connect/endsession", EndSession);
        _app.StartAsync().GetAwaiter().GetResult();
        Authority = new Uri(_app.Urls.First().TrimEnd('/') + "/");
    }

    /// <summary>The issuer's address, ending with "/".</summary>
    public Uri Authority { get; }

    public string Issuer => Authority.AbsoluteUri.TrimEnd('/');

    /// <summary>The certificate whose key signs every token.</summary>
    public X509Certificate2 SigningCertificate { get; }

    private X509SecurityKey Key { get; }

    /// <summary>An access token for the user with these credentials, or null when they are refused.</summary>
    public string IssueAccessToken(string userName, string password, string audience = "api")
    {
        var user = _checkCredentials(userName, password);
        return user == null ? null : AccessToken(user, audience);
    }

    // As an IdentityServer-style provider does, it sends the user back (with the state) only when the
    // id_token_hint is an id token it issued; otherwise the user stays on its signed-out page.
    private async Task<IResult> EndSession(HttpRequest request)
    {
        string hint = request.Query["id_token_hint"], back = request.Query["post_logout_redirect_uri"], state = request.Query["state"];
        var result = hint == null ? null : await _tokens.ValidateTokenAsync(hint, new TokenValidationParameters
        {
            ValidIssuer = Issuer, ValidateAudience = false, ValidateLifetime = false, IssuerSigningKey = Key
        });
        if (result is not { IsValid: true } || back == null)
            return Results.Content("<html><body>You are signed out.</body></html>", "text/html");
        return Results.Redirect(state == null ? back : QueryHelpers.AddQueryString(back, "state", state));
    }

    private IResult Discovery() => Results.Json(new Dictionary<string, object>
    {
        ["issuer"] = Issuer,
        ["authorization_endpoint"] = Issuer + "/connect/authorize",
        ["token_endpoint"] = Issuer + "/connect/token",
        ["userinfo_endpoint"] = Issuer + "/connect/userinfo",
        ["end_session_endpoint"] = Issuer + "/connect/endsession",
        ["jwks_uri"] = Issuer + "/.well-known/jwks",
        ["response_types_supported"] = new[] { "code", "id_token", "code id_token token" },
        ["response_modes_supported"] = new[] { "form_post", "query", "fragment" },
        ["subject_types_supported"] = new[] { "public" },
        ["id_token_signing_alg_values_supported"] = new[] { "RS256" },
    });

    private static IResult SignInForm(HttpRequest request)
    {
        var fields = string.Concat(request.Query.Select(q =>
            $"<input type=\"hidden\" name=\"{WebUtility.HtmlEncode(q.Key)}\" value=\"{WebUtility.HtmlEncode(q.Value.ToString())}\"/>"));
        return Results.Content($"<html><body><form method=\"post\" action=\"/connect/authorize\">{fields}" +
            "<input name=\"username\"/><input name=\"password\" type=\"password\"/><button>Sign in</button></form></body></html>", "text/html");
    }

    private async Task<IResult> Authorize(HttpRequest request)
    {
        var form = await request.ReadFormAsync();
        var user = _checkCredentials(form["username"], form["password"]);
        if (user == null) return Results.Content("<html><body>The user name or password is wrong.</body></html>", "text/html", statusCode: StatusCodes.Status401Unauthorized);

        string clientId = form["client_id"], nonce = form["nonce"], responseType = form["response_type"];
        // The stub keeps codes until they are redeemed and never expires them, while
        // IdentityServer gives authorization codes a short lifetime. The stub also never checks
        // client_id or redirect_uri against registered clients, as IdentityServer does.
        var code = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        _codes[code] = (user, clientId, nonce);
        var answer = new Dictionary<string, string> { ["code"] = code, ["state"] = form["state"], ["scope"] = form["scope"] };
        if (responseType.ToString().Contains("token"))
        {
            var accessToken = AccessToken(user, "api");
            answer["access_token"] = accessToken;
            answer["token_type"] = "Bearer";
            answer["expires_in"] = "3600";
            answer["id_token"] = IdToken(user, clientId, nonce, code, accessToken);
        }
        else if (responseType.ToString().Contains("id_token"))
            answer["id_token"] = IdToken(user, clientId, nonce, code, null);

        var inputs = string.Concat(answer.Where(a => a.Value != null).Select(a =>
            $"<input type=\"hidden\" name=\"{a.Key}\" value=\"{WebUtility.HtmlEncode(a.Value)}\"/>"));
        // The stub always posts the answer as a form to redirect_uri, whatever response_mode asks
        // for, though its discovery document lists query and fragment. IdentityServer puts the
        // answer in the query or fragment when that mode is asked for.
        return Results.Content($"<html><body onload=\"document.forms[0].submit()\"><form method=\"post\" action=\"{WebUtility.HtmlEncode(form["redirect_uri"])}\">{inputs}</form></body></html>", "text/html");
    }

    private async Task<IResult> Token(HttpRequest request)
    {
        var form = await request.ReadFormAsync();
        // The stub checks only the code and client_id. It asks for no client secret, PKCE verifier
        // or matching redirect_uri, unlike IdentityServer, which authenticates the client and
        // checks these.
        if (form["grant_type"] != "authorization_code" || !_codes.TryRemove(form["code"].ToString(), out var grant) || grant.ClientId != form["client_id"])
            return Results.Json(new { error = "invalid_grant" }, statusCode: StatusCodes.Status400BadRequest);
        var accessToken = AccessToken(grant.User, "api");
        return Results.Json(new
        {
            id_token = IdToken(grant.User, grant.ClientId, grant.Nonce, null, accessToken),
            access_token = accessToken,
            token_type = "Bearer",
            expires_in = 3600
        });
    }

    private async Task<IResult> UserInfo(HttpRequest request)
    {
        var header = request.Headers.Authorization.ToString();
        var result = header.StartsWith("Bearer ") ? await _tokens.ValidateTokenAsync(header[7..], new TokenValidationParameters
        {
            ValidIssuer = Issuer, ValidateAudience = false, IssuerSigningKey = Key
        }) : null;
        if (result is not { IsValid: true }) return Results.Unauthorized();
        var claims = result.ClaimsIdentity.Claims.Where(c => c.Type is "sub" or "preferred_username" or "name" or "email" or "role");
        return Results.Json(claims.GroupBy(c => c.Type).ToDictionary(g => g.Key, g => g.Count() == 1 ? (object)g.First().Value : g.Select(c => c.Value).ToArray()));
    }

    /// <summary>
    /// Every access token gets the fixed scopes openid, profile, read and write, whatever the
    /// client asked for. IdentityServer puts only the granted scopes in the token.
    /// </summary>
    private string AccessToken(ClaimsPrincipal user, string audience) => Sign(UserClaims(user, new Dictionary<string, object>
    {
        ["aud"] = audience,
        ["scope"] = new[] { "openid", "profile", "read", "write" },
    }));

    private string IdToken(ClaimsPrincipal user, string clientId, string nonce, string code, string accessToken)
    {
        var claims = UserClaims(user, new Dictionary<string, object> { ["aud"] = clientId });
        if (nonce != null) claims["nonce"] = nonce;
        if (code != null) claims["c_hash"] = HalfHash(code);
        if (accessToken != null) claims["at_hash"] = HalfHash(accessToken);
        return Sign(claims);
    }

    private Dictionary<string, object> UserClaims(ClaimsPrincipal user, Dictionary<string, object> claims)
    {
        var name = user.Identity?.Name;
        claims["sub"] = user.FindFirst(ClaimTypes.NameIdentifier)?.Value ?? user.FindFirst("sub")?.Value ?? name;
        claims["preferred_username"] = name;
        claims["name"] = name;
        var roles = user.Claims.Where(c => c.Type == ClaimTypes.Role || c.Type == "role").Select(c => c.Value).Distinct().ToArray();
        if (roles.Length > 0) claims["role"] = roles;
        return claims;
    }

    private string Sign(Dictionary<string, object> claims) => _tokens.CreateToken(new SecurityTokenDescriptor
    {
        Issuer = Issuer,
        Claims = claims,
        IssuedAt = DateTime.UtcNow,
        NotBefore = DateTime.UtcNow.AddMinutes(-1),
        Expires = DateTime.UtcNow.AddHours(1),
        SigningCredentials = new SigningCredentials(Key, SecurityAlgorithms.RsaSha256),
    });

    // c_hash / at_hash: the left half of the SHA-256 of the value, Base64url.
    private static string HalfHash(string value)
    {
        var hash = SHA256.HashData(Encoding.ASCII.GetBytes(value));
        return Base64UrlEncoder.Encode(hash, 0, hash.Length / 2);
    }

    public async ValueTask DisposeAsync()
    {
        await _app.StopAsync();
        await _app.DisposeAsync();
    }
}
