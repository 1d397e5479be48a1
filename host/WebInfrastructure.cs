using System.Security.Claims;
using System.Xml.Linq;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Enums;
using ElviLor.Identity.Feature;
using ElviLor.Identity.Session;
using ElviLor.Managers.Engine;
using ElviLor.Abstractions.Managers;
using ElviLor.Stubs;
using ElviLor.Web;
using ElviLor.Web.AspNetCore;
using ElviLor.Web.Authentication;
using ElviLor.Web.Authentication.Config;
using ElviLor.Web.Authentication.MSOFBA;
using ElviLor.Web.Authentication.MSOFBA.Extensions;
using ElviLor.Web.Authorization;
using ElviLor.Web.Hubs;
using ElviLor.Web.Middleware.Buffering;
using ElviLor.Web.Middleware.Meta;
using ElviLor.Web.Vue.Config;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;

namespace ElviLor.Host;

/// <summary>
/// The web infrastructure of the start: sessions, the cookie, OpenID Connect and JWT bearer
/// schemes, the named policies and the pages they guard, response buffering, robots and sitemap,
/// .vue components, MS-OFBA and user notifications.
/// </summary>
public static class WebInfrastructure
{
    public static void AddWebInfrastructure(this WebApplicationBuilder builder)
    {
        var services = builder.Services;
        var config = builder.Configuration;
        services.AddHttpContextAccessor();
        services.AddDistributedMemoryCache();
        services.AddSession();
        services.AddSingleton<EngineSessionStore>();
        services.AddSingleton<ISessionCache, SessionCache>();
        services.AddDotVue();
        services.AddSingleton<IUserNotificationHub, UserNotificationSender>();

        // Without an outside authority the stand-in identity provider (stubs/) is started on Oidc:StandIn.
        services.AddSingleton(_ => string.IsNullOrEmpty(config["Oidc:Authority"])
            ? new IdentityProviderStandIn(SignIn, config["Oidc:StandIn"] ?? "http://127.0.0.1:0") : null);
        services.AddSingleton(sp =>
        {
            var standIn = sp.GetService<IdentityProviderStandIn>();
            return new EngineAuthenticationOptions(standIn?.Authority ?? new Uri(config["Oidc:Authority"]))
            {
                ClientId = config["Oidc:ClientId"],
                ClientSecret = config["Oidc:ClientSecret"],
                SessionStore = sp.GetRequiredService<EngineSessionStore>(),
            };
        });
        services.AddSingleton(sp =>
        {
            var bearer = config.GetSection("Bearer").Get<ExternalBearerTokenConfiguration>() ?? new ExternalBearerTokenConfiguration();
            var standIn = sp.GetService<IdentityProviderStandIn>();
            if (standIn != null)
            {
                bearer.SigningCert = standIn.SigningCertificate;
                bearer.Issuer = standIn.Issuer;
            }
            return bearer;
        });

        // Authentication falls back to the cookie scheme and challenges go to oidc, which signs in
        // at the provider.
        services.AddAuthentication(o =>
            {
                o.DefaultScheme = CookieAuthenticationDefaults.AuthenticationScheme;
                o.DefaultChallengeScheme = "oidc";
            })
            .AddCookie("Cookies")
            .AddOpenIdConnect("oidc", _ => { })
            .AddJwtBearer(JwtBearerDefaults.AuthenticationScheme, _ => { });
        // Cookie tickets go to the engine session store, so the cookie carries a key instead of
        // the whole ticket.
        services.AddOptions<CookieAuthenticationOptions>("Cookies")
            .Configure<EngineAuthenticationOptions>((o, engine) => o.SessionStore = engine.SessionStore);
        services.AddOptions<OpenIdConnectOptions>("oidc").Configure<EngineAuthenticationOptions>((o, engine) =>
        {
            o.Authority = engine.Authority.AbsoluteUri;
            o.MetadataAddress = engine.ConfigurationUri.AbsoluteUri;
            o.RequireHttpsMetadata = engine.Authority.Scheme == "https";
            o.ClientId = engine.ClientId;
            o.ClientSecret = engine.ClientSecret;
            o.ResponseType = string.Join(" ", engine.ResponseTypes);
            o.Scope.Clear();
            foreach (var scope in engine.Scopes) o.Scope.Add(scope);
            o.SignInScheme = engine.AuthenticationType;
            o.Events = engine.AuthenticationNotifications;
            // Sign-out goes through its own event, where the first commit's handler adds the id_token_hint;
            // the provider then sends the user back to /account, which asks a signed-out browser to sign in again.
            o.SignedOutRedirectUri = "/account";
            // o.Events is the engine's notifications object itself, so this handler is set on that
            // shared object.
            o.Events.OnRedirectToIdentityProviderForSignOut = context =>
            {
                context.ProtocolMessage.RequestType = OpenIdConnectRequestType.Logout;
                return engine.AuthenticationNotifications.RedirectToIdentityProvider(context);
            };
            // Claims keep their issued names, such as role and scope, which /api/me and the Api
            // policy look up.
            o.MapInboundClaims = false;
            // Over plain HTTP (a loopback start) the correlation and nonce cookies can't be Secure.
            o.CorrelationCookie.SecurePolicy = o.NonceCookie.SecurePolicy = CookieSecurePolicy.SameAsRequest;
        });
        // Over plain HTTP a browser drops a SameSite=None cookie, which can't be Secure there (the
        // correlation and nonce cookies of the sign-in): such a cookie goes out as Lax.
        services.Configure<CookiePolicyOptions>(o =>
        {
            // Applied on delete as well, so a deleted cookie carries the same SameSite as the one
            // appended.
            o.OnAppendCookie = c => LaxOverHttp(c.Context, c.CookieOptions);
            o.OnDeleteCookie = c => LaxOverHttp(c.Context, c.CookieOptions);
        });
        // Bearer tokens validate by the bearer settings' parameters, and the engine supplies the
        // bearer events; claim names are kept as issued here too.
        services.AddOptions<JwtBearerOptions>(JwtBearerDefaults.AuthenticationScheme)
            .Configure<ExternalBearerTokenConfiguration, EngineAuthenticationOptions>((o, bearer, engine) =>
            {
                o.TokenValidationParameters = bearer.ValidationParameters;
                o.Events = engine.BearerNotifications;
                o.MapInboundClaims = false;
            });

        // WebAdministrators needs the Administrator role, and Api needs a scope claim of read on a
        // bearer token; Notified and Upload, like WebAdministrators, name both Cookies and Basic.
        services.AddAuthorization(o =>
        {
            o.AddPolicy("Web", new CookieAuthorizationPolicy());
            o.AddPolicy("WebAdministrators", new RolesAuthorizationPolicy(new List<string> { "Administrator" }, "Cookies", "Basic"));
            o.AddPolicy("Api", new ClaimsAuthorizationPolicy(new List<Claim> { new("scope", "read") }, JwtBearerDefaults.AuthenticationScheme));
            o.AddPolicy("Notified", new CookieAuthorizationPolicy("Cookies", "Basic"));
            o.AddPolicy("Upload", new CookieAuthorizationPolicy("Cookies", "Basic"));
        });
    }

    public static void UseWebInfrastructure(this WebApplication app)
    {
        // Set once here, before any request is served, so the static accessor is ready when
        // requests arrive.
        AspNetCoreHttpContext.Accessor = app.Services.GetRequiredService<IHttpContextAccessor>();
        // SignalR streams its answers, so the hubs are not buffered.
        app.UseWhen(c => !c.Request.Path.StartsWithSegments("/vm") && !c.Request.Path.StartsWithSegments("/notifications"),
            b => b.UseMiddleware<ResponseBufferingMiddleware>());
        // The middleware run in this order: buffering, .vue components from this assembly, meta,
        // routing, session, cookie policy, then MS-OFBA. The cookie policy comes before the
        // endpoints so the SameSite rule above applies to the cookies they write.
        app.UseDotVue(typeof(WebInfrastructure).Assembly);
        app.UseMiddleware<CarbonMetaMiddleware>();
        app.UseRouting();
        app.UseSession();
        app.UseCookiePolicy();
        app.UseMSOFBAuthentication(new MSOFBAuthenticationOptions());

        app.MapGet("/meta/Robots", (HttpRequest r) => Results.Text($"User-agent: *\nDisallow: /admin/\nSitemap: {Origin(r)}/sitemap.xml\n"));
        app.MapGet("/meta/Sitemap", (HttpRequest r, IDirectoryDbContext directory) => Results.Text(Sitemap(new Uri(Origin(r) + "/"), directory), "application/xml"));
        // The login page of the cookie scheme and of MS-OFBA: a sign-in at the identity provider that comes back to ReturnUrl.
        app.MapGet("/Account/Login", (string returnUrl) => Results.Challenge(new AuthenticationProperties { RedirectUri = LocalPath(returnUrl) }, new[] { "oidc" }));
        app.MapGet("/account", (ClaimsPrincipal user) => Results.Text(user.Identity?.Name)).RequireAuthorization("Web");
        app.MapGet("/account/logout", () => Results.SignOut(null, new[] { "Cookies", "oidc" })).RequireAuthorization("Web");
        app.MapGet("/admin/status", () => Results.Text("ok")).RequireAuthorization("WebAdministrators");
        // Roles are the values of every role claim, kept under that name because inbound claim
        // mapping is off.
        app.MapGet("/api/me", (ClaimsPrincipal user) => Results.Json(new { name = user.Identity?.Name, roles = user.FindAll("role").Select(c => c.Value) }))
            .RequireAuthorization("Api");
        app.MapHub<UserNotificationHub>("/notifications").RequireAuthorization("Notified");
        // The directory's files: a media collection item shows its file at its Url, and a signed-in user
        // uploads files (multipart) whose Guids the screens take as FileGuids.
        app.MapGet("/_carbon/file/thumbnail", (string guid, IDirectoryDbContext directory) =>
            directory.FileRepository.Find(new GuidString(guid)) is { } file ? Results.Stream(file.ReadStream(), file.MimeType) : Results.NotFound());
        // Each upload is read whole into memory and stored as the file's content; the files are
        // added one by one, saved together once, and their Guids are returned as a JSON array in
        // upload order.
        app.MapPost("/_carbon/file/upload", async (IFormFileCollection uploads, IDirectoryDbContext directory) =>
        {
            var guids = new List<string>();
            foreach (var upload in uploads)
            {
                var file = directory.FileRepository.Create();
                file.Name = upload.FileName;
                file.MimeType = upload.ContentType;
                file.ContentSize = upload.Length;
                using var content = new MemoryStream();
                await upload.CopyToAsync(content);
                file.Content = content.ToArray();
                directory.FileRepository.Add(file);
                guids.Add(file.Guid.ToString());
            }
            directory.FileRepository.Save();
            return Results.Json(guids);
        }).RequireAuthorization("Upload").DisableAntiforgery();
    }

    /// <summary>The site's root and the public pages of the directory (public blogs, published public posts) by their URL.</summary>
    private static string Sitemap(Uri site, IDirectoryDbContext directory)
    {
        // Takes public blogs and public, undeleted, published posts; each query is listed before
        // the two are joined, blank URLs are dropped, and the rest are resolved against the site
        // root.
        var pages = directory.BlogRepository.GetAll().Where(b => b.IsPublic).Select(b => b.BlogUrl).ToList()
            .Concat(directory.PostRepository.GetAll().Where(p => p.IsPublic && !p.IsDeleted && p.PostStatus == PostStatus.Publish).Select(p => p.PostUrl).ToList())
            .Where(url => !string.IsNullOrWhiteSpace(url)).Select(url => new Uri(site, url).AbsoluteUri);
        XNamespace ns = "http://www.sitemaps.org/schemas/sitemap/0.9";
        // The root is put first and Distinct keeps first occurrences, so the root stays first even
        // if a page resolves to it.
        var urlset = new XElement(ns + "urlset", pages.Prepend(site.AbsoluteUri).Distinct().Select(url => new XElement(ns + "url", new XElement(ns + "loc", url))));
        // The XML declaration is written by hand since XElement.ToString leaves it out; with
        // formatting off the set is one line.
        return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + urlset.ToString(SaveOptions.DisableFormatting) + "\n";
    }

    private static void LaxOverHttp(HttpContext context, CookieOptions options)
    {
        // Only a SameSite=None cookie on a non-HTTPS request changes; HTTPS requests and other
        // modes are left as they are.
        if (!context.Request.IsHttps && options.SameSite == SameSiteMode.None) options.SameSite = SameSiteMode.Lax;
    }

    private static string LocalPath(string url) =>
        Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri.PathAndQuery : url?.StartsWith('/') == true && !url.StartsWith("//") ? url : "/";

    private static string Origin(HttpRequest request) => $"{request.Scheme}://{request.Host}{request.PathBase}";

    private static ClaimsPrincipal SignIn(string userName, string password) =>
        BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IIdentityCarbonFeature>()?.SignIn(userName, password, "oidc");
}
