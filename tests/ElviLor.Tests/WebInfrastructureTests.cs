/*
 * Drives the web host end to end through its HTTP, SignalR and WebSocket endpoints. It covers the
 * OpenID Connect sign-in round trip and logout, bearer and Basic credentials, role checks,
 * forms-based auth headers for office clients, generated content, file uploads into a media
 * collection, per-user notifications and the remote shell. All tests share one host through the
 * "host" collection fixture, so users, posts and media added by one test stay in that host for the
 * others. Admin-side data is set up over the fixture's Connect session and the Screen helpers, and
 * the HTTP side then checks the result.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using ElviLor.Notification;
using ElviLor.Shell;
using ElviLor.Stubs;
using ElviLor.Terminal;
using ElviLor.Web;
using ElviLor.Web.Hubs;
using ElviLor.Web.WebSocket;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace ElviLor.Tests;

/// <summary>
/// Tests in one xUnit collection share a single HostFixture instance and run one at a time, so no
/// two of them drive the host at once.
/// </summary>
[Collection("host")]
public class WebInfrastructureTests(HostFixture host)
{
    /// <summary>
    /// Redirects are off so each test can assert a 302 and read its Location itself. Cookies are
    /// kept so the cookies set by the challenge come back with the callback and with later
    /// requests.
    /// </summary>
    private HttpClient Browser() => host.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false, HandleCookies = true });

    /// <summary>
    /// For example, Basic("admin", "x") Base64-encodes the UTF-8 bytes of "admin:x".
    /// </summary>
    private static AuthenticationHeaderValue Basic(string user, string password) =>
        new("Basic", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes($"{user}:{password}")));

    /// <summary>
    /// Collects every name="…" value="…" pair, in that exact attribute order, from a form and
    /// HTML-decodes the values. It replays the hidden fields of the sign-in page and of the
    /// provider's answer. A repeated field name makes ToDictionary throw.
    /// </summary>
    private static Dictionary<string, string> Fields(string html) => Regex.Matches(html, "name=\"([^\"]+)\" value=\"([^\"]*)\"")
        .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));

    [Fact]
    public async Task SignInThroughTheIdentityProviderKeepsTheSessionInTheStore()
    {
        var started = new List<string>();
        // Records who started a session, so the test can show the sign-in passed through the
        // cache's start event.
        host.Services.GetRequiredService<ISessionCache>().OnSessionStart += (_, e) => started.Add(e.Session.UserName);
        var browser = Browser();
        var challenge = await browser.GetAsync("/account");
        Assert.Equal(HttpStatusCode.Redirect, challenge.StatusCode);
        Assert.Contains("/connect/authorize", challenge.Headers.Location.AbsoluteUri);
        // Every cookie set with the challenge must carry SameSite=Lax.
        Assert.All(challenge.Headers.GetValues("Set-Cookie"), c => Assert.Contains("samesite=lax", c));

        // The provider is reached on its own absolute address with a separate client, so its
        // cookies stay apart from the browser's.
        using var provider = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        var signIn = Fields(await (await provider.GetAsync(challenge.Headers.Location)).Content.ReadAsStringAsync());
        // The same hidden fields are posted twice: the wrong password must give 401 before the
        // right one is tried.
        Assert.Equal(HttpStatusCode.Unauthorized, (await provider.PostAsync(new Uri(challenge.Headers.Location, "/connect/authorize"),
            new FormUrlEncodedContent(new Dictionary<string, string>(signIn) { ["username"] = "admin", ["password"] = "wrong" }))).StatusCode);
        var answer = await provider.PostAsync(new Uri(challenge.Headers.Location, "/connect/authorize"),
            new FormUrlEncodedContent(new Dictionary<string, string>(signIn) { ["username"] = "admin", ["password"] = HostFixture.AdministratorPassword }));
        // The provider answers with a form whose fields the browser posts to the callback. Success
        // is a redirect, and the body is passed as the failure message.
        var callback = await browser.PostAsync("/signin-oidc", new FormUrlEncodedContent(Fields(await answer.Content.ReadAsStringAsync())));
        Assert.True(callback.StatusCode == HttpStatusCode.Redirect, await callback.Content.ReadAsStringAsync());

        var account = await browser.GetAsync("/account");
        Assert.Equal("admin", await account.Content.ReadAsStringAsync());
        // The session cookie now yields the identity, and the start event saw the same user.
        Assert.Contains("admin", started);
        Assert.Equal("ok", await (await browser.GetAsync("/admin/status")).Content.ReadAsStringAsync());

        var logout = await browser.GetAsync("/account/logout");
        // The end-session redirect carries id_token_hint, so the id token must still be held for
        // the session.
        Assert.Contains("id_token_hint=", logout.Headers.Location.Query);
        var back = await browser.GetAsync((await provider.GetAsync(logout.Headers.Location)).Headers.Location);
        // The provider sends the browser back to the app. Following that redirect challenges
        // again, which shows the session is gone.
        Assert.Contains("/connect/authorize", (await browser.GetAsync(back.Headers.Location)).Headers.Location.AbsoluteUri);
    }

    [Fact]
    public async Task BearerTokensOfTheProviderOpenTheApi()
    {
        var client = Browser();
        // Unlike /account, the API answers an anonymous call with 401 rather than a redirect.
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("/api/me")).StatusCode);
        var token = host.Services.GetRequiredService<IdentityProviderStandIn>().IssueAccessToken("admin", HostFixture.AdministratorPassword);
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        var me = await client.GetStringAsync("/api/me");
        Assert.Contains("\"name\":\"admin\"", me);
        Assert.Contains("Administrator", me);
    }

    [Fact]
    public async Task AWrongRoleIsForbiddenAndBasicWithoutAHeaderIsNoFailure()
    {
        await using (var admin = await host.Connect())
            await SecurityTests.AddUser(admin, "webuser", "Web-User-1", "User");
        var client = Browser();
        client.DefaultRequestHeaders.Authorization = Basic("webuser", "Web-User-1");
        // Valid credentials without the needed role give 403, not 401.
        Assert.Equal(HttpStatusCode.Forbidden, (await client.GetAsync("/admin/status")).StatusCode);
        client.DefaultRequestHeaders.Authorization = Basic("admin", HostFixture.AdministratorPassword);
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/admin/status")).StatusCode);
        // An anonymous request with no Authorization header still gets 200, so a missing Basic
        // header is not treated as a failed sign-in.
        Assert.Equal(HttpStatusCode.OK, (await Browser().GetAsync("/robots.txt")).StatusCode);
    }

    [Fact]
    public async Task AnOfficeClientGetsTheFormsBasedAuthenticationHeaders()
    {
        var office = Browser();
        // This header makes the challenge answer 403 with no Location, and it adds headers for the
        // login URL, the return URL and the dialog size.
        office.DefaultRequestHeaders.Add("X-FORMS_BASED_AUTH_ACCEPTED", "f");
        var response = await office.GetAsync("/account?doc=1");
        Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
        Assert.Null(response.Headers.Location);
        Assert.Contains("/Account/Login?ReturnUrl=", response.Headers.GetValues("X-FORMS_BASED_AUTH_REQUIRED").Single());
        Assert.EndsWith("/account?doc=1", response.Headers.GetValues("X-FORMS_BASED_AUTH_RETURN_URL").Single());
        Assert.Single(response.Headers.GetValues("X-FORMS_BASED_AUTH_DIALOG_SIZE"));
        // Following the advertised login URL anonymously leads to the provider's authorize
        // endpoint.
        var login = await Browser().GetAsync(response.Headers.GetValues("X-FORMS_BASED_AUTH_REQUIRED").Single());
        Assert.Contains("/connect/authorize", login.Headers.Location.AbsoluteUri);
    }

    [Fact]
    public async Task RobotsSitemapAndVueComponentsAnswerWithTheirLength()
    {
        var client = Browser();
        var robots = await client.GetAsync("/robots.txt");
        Assert.StartsWith("User-agent: *", await robots.Content.ReadAsStringAsync());
        // The declared length must equal the bytes actually sent.
        Assert.Equal(robots.Content.Headers.ContentLength, (await robots.Content.ReadAsByteArrayAsync()).Length);
        await using (var admin = await host.Connect())
        {
            const string post = "EnginePostMasterVM.EnginePostEditVM";
            await admin.Request("EnginePostMasterVM");
            // Only the first post has PostStatus Publish; the second stays out of the sitemap even
            // though it is public.
            await Screen.Add(admin, post, Screen.Values(("Name", "Map post"), ("PostUrl", "/posts/mapped"), ("IsPublic", true), ("PostStatus", "Publish")));
            await Screen.Add(admin, post, Screen.Values(("Name", "Map draft"), ("PostUrl", "/posts/draft"), ("IsPublic", true)));
            await admin.Request("EngineBlogMasterVM");
            await Screen.Add(admin, "EngineBlogMasterVM.EngineBlogEditVM", Screen.Values(("Name", "Map blog"), ("BlogUrl", "/blogs/mapped"), ("IsPublic", true)));
        }
        var sitemap = await client.GetStringAsync("/sitemap.xml");
        // Locations are absolute and built from the test server's base address.
        Assert.Contains("<loc>http://localhost/posts/mapped</loc>", sitemap);
        Assert.Contains("<loc>http://localhost/blogs/mapped</loc>", sitemap);
        Assert.DoesNotContain("/posts/draft", sitemap);
        // Reading only the headers shows the length is declared before the body is read.
        var vue = await client.GetAsync("/components/Welcome.vue", HttpCompletionOption.ResponseHeadersRead);
        Assert.NotNull(vue.Content.Headers.ContentLength);
        Assert.Contains("Welcome to ElviLor", await vue.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("/Missing.vue")).StatusCode);
    }

    [Fact]
    public async Task UploadedFilesJoinAMediaCollectionAndAnswerAtTheirItemUrl()
    {
        // A local function builds fresh content for each post. Both parts use the "files" field:
        // four bytes typed image/png, and a text part.
        MultipartFormDataContent Files() => new()
        {
            { new ByteArrayContent(new byte[] { 137, 80, 78, 71 }) { Headers = { ContentType = new("image/png") } }, "files", "upload-a.png" },
            { new StringContent("second file"), "files", "upload-b.txt" },
        };
        var client = Browser();
        // Only "not 200" is asserted for an anonymous upload. With Basic credentials, the answer
        // is a JSON array of file guid strings.
        Assert.NotEqual(HttpStatusCode.OK, (await client.PostAsync("/_carbon/file/upload", Files())).StatusCode);
        client.DefaultRequestHeaders.Authorization = Basic("admin", HostFixture.AdministratorPassword);
        var guids = Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(await (await client.PostAsync("/_carbon/file/upload", Files())).Content.ReadAsStringAsync());

        await using var admin = await host.Connect();
        const string collection = "EngineMediaCollectionEditVM", editor = collection + ".EngineMediaCollectionEditorVM";
        await Screen.Add(admin, collection, Screen.Values(("Name", "Uploaded media")));
        var lookup = await admin.Request("EngineMediaCollectionLookupVM");
        // The new collection's key is found by its name in the lookup and then selected in the
        // collection screen.
        await admin.Update(collection, Screen.Values(("SelectedGuid", (string)lookup["Items"].Single(x => (string)x["Value"] == "Uploaded media")["Key"])));
        var items = await admin.Request(editor);
        await admin.Update(editor, Screen.Values(("FileGuids", guids)));
        // The guids are handed to the editor, and the collection is then told to save its items
        // and refresh.
        await admin.Update(collection, Screen.Values(("SaveItems", true), ("Refresh", true)));
        await admin.Request(editor);
        // The item's Url must serve the stored bytes with their content type, even to an anonymous
        // client.
        var png = await Browser().GetAsync((string)items["Items"].Single(x => (string)x["Name"] == "upload-a.png")["Url"]);
        Assert.Equal("image/png", png.Content.Headers.ContentType.MediaType);
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, await png.Content.ReadAsByteArrayAsync());
        // The four uploaded bytes appear as "4 B".
        Assert.Equal("4 B", (string)items["Items"].Single(x => (string)x["Name"] == "upload-a.png")["ContentSizeString"]);
        Assert.Contains(items["Items"], x => (string)x["Name"] == "upload-b.txt");
    }

    [Fact]
    public async Task ANotificationReachesItsSignedInUser()
    {
        var connection = new HubConnectionBuilder().WithUrl(new Uri(host.Server.BaseAddress, "notifications"), o =>
        {
            // Negotiation is skipped and only WebSockets are allowed, so the in-memory WebSocket
            // client of the test server can carry the connection.
            o.Transports = HttpTransportType.WebSockets;
            o.SkipNegotiation = true;
            o.WebSocketFactory = async (context, cancel) =>
            {
                var client = host.Server.CreateWebSocketClient();
                // The upgrade request has no cookies, so the admin's Basic header is set on it
                // directly.
                client.ConfigureRequest = r => r.Headers["Authorization"] = Basic("admin", HostFixture.AdministratorPassword).ToString();
                return await client.ConnectAsync(context.Uri, cancel);
            };
        }).Build();
        var received = new TaskCompletionSource<UserNotificationModel>();
        // TrySetResult keeps the first notification and ignores later ones.
        connection.On<UserNotificationModel>("Notify", n => received.TrySetResult(n));
        await connection.StartAsync();
        // Another user's notification goes first. If it reached this connection, the Title would
        // be "Not yours" and the assertion would fail.
        host.Services.GetRequiredService<IUserNotificationHub>().Notify(new UserNotificationModel { UserName = "someone", Title = "Not yours" });
        host.Services.GetRequiredService<IUserNotificationHub>().Notify(new UserNotificationModel { UserName = "admin", Title = "Backup done" });
        Assert.Equal("Backup done", (await received.Task.WaitAsync(TimeSpan.FromSeconds(10))).Title);
        await connection.DisposeAsync();
    }

    [Fact]
    public async Task TheRemoteShellRunsACommandOnTheTerminalServer()
    {
        await using var server = new TerminalServerStandIn();
        var output = new StringWriter();
        // The terminal reads the script lines from the StringReader and writes everything to
        // output. The shell connects to the terminal server's address.
        var shell = new WebSocketShell(new ShellDataContext(new TextTerminal(new StringReader("echo shell-$((6*7))\nexit\n"), output)), server.Address, null);
        // Connect blocks until the script's exit, so it runs on the thread pool with a 20-second
        // bound.
        await Task.Run(shell.Connect).WaitAsync(TimeSpan.FromSeconds(20));
        var text = output.ToString();
        Assert.Contains("echo shell-$((6*7))", text);
        // $((6*7)) is expanded on the server side, so "shell-42" only appears if the command
        // really ran there; "logout" follows the exit.
        Assert.Contains("shell-42", text);
        Assert.Contains("logout", text);
    }
}
