using Newtonsoft.Json.Linq;
using Xunit;

namespace ElviLor.Tests;

/// <summary>Roles, API resources with their scopes, clients and identity resources, and the user and role pickers.</summary>
[Collection("host")]
public class SecurityResourceTests(HostFixture host)
{
    private static Dictionary<string, object> Values(params (string, object)[] values) => values.ToDictionary(x => x.Item1, x => x.Item2);

    /// <summary>The first page of a DataTables grid, as the page asks for it.</summary>
    private static async Task<string[]> GridNames(VmClient client, string grid, string field = "Name")
    {
        var state = await client.Request(grid);
        await client.Update(grid, Values(("PageInfo", new { start = 0, length = 50, draw = 1, columns = new[] { new { data = field } }, order = new[] { new { column = 0, dir = "asc" } } })));
        return state["Data"].Select(x => (string)x[field]).ToArray();
    }

    /// <summary>Adds a record through an editor: AddEntity, the values, SaveEntity.</summary>
    private static async Task<JObject> Add(VmClient client, string editor, Dictionary<string, object> values)
    {
        var state = await client.Request(editor);
        await client.Command(editor, "AddEntity");
        await client.Update(editor, values);
        await client.Command(editor, "SaveEntity");
        Assert.True((bool)state["ChangeSuccess"], (string)state["NotificationMessage"]);
        return state;
    }

    [Fact]
    public async Task ManageRoles()
    {
        await using var admin = await host.Connect();
        var edit = await Add(admin, "EngineRoleEditVM", Values(("RoleName", "Auditors")));
        Assert.Contains("Auditors", await GridNames(admin, "EngineRoleGridVM"));
        Assert.Contains(await admin.Request("EngineRoleLookupVM").ContinueWith(x => x.Result["Items"]), x => (string)x["Value"] == "Auditors");

        await admin.Update("EngineRoleEditVM", Values(("RoleName", "Reviewers")));
        await admin.Command("EngineRoleEditVM", "SaveEntity");
        Assert.Contains("Reviewers", await GridNames(admin, "EngineRoleGridVM"));

        await admin.Command("EngineRoleEditVM", "DeleteEntity");
        Assert.Equal("Role removed successfully.", (string)edit["NotificationMessage"]);
        Assert.DoesNotContain("Reviewers", await GridNames(admin, "EngineRoleGridVM"));
    }

    [Fact]
    public async Task ManageApiResourcesAndTheirScopes()
    {
        await using var admin = await host.Connect();
        var edit = await Add(admin, "EngineApiResourceEditVM", Values(("Name", "orders"), ("DisplayName", "Orders API"), ("UserClaims", new[] { "email" })));
        Assert.Contains("orders", await GridNames(admin, "EngineApiResourceGridVM"));

        const string scopes = "EngineApiResourceEditVM.EngineApiResourceScopeVM";
        await admin.Request(scopes);
        await admin.Update(scopes, Values(("AddButton", true)));
        await admin.Request(scopes + ".EngineApiResourceScopeEditVM");
        await admin.Update(scopes + ".EngineApiResourceScopeEditVM", Values(("Name", "orders.read"), ("Description", "Read orders")));
        await admin.Command(scopes + ".EngineApiResourceScopeEditVM", "SaveEntity");
        var grid = await admin.Request(scopes + ".EngineApiResourceScopeGridVM");
        await admin.Update(scopes + ".EngineApiResourceScopeGridVM", Values(("Refresh", true)));
        Assert.Equal("Read orders", (string)grid["Items"].Single()["Description"]);

        await admin.Update("EngineApiResourceEditVM", Values(("SelectedGuid", (string)edit["Guid"])));
        Assert.Equal(new[] { "email" }, edit["UserClaims"].Select(x => (string)x));
    }

    [Fact]
    public async Task ManageClients()
    {
        await using var admin = await host.Connect();
        var edit = await Add(admin, "EngineClientEditVM", Values(("ClientId", "web"), ("ClientName", "Web portal"),
            ("RedirectUris", new[] { "https://portal.example.org/signin" }), ("ScopeRestrictions", new[] { "openid", "orders.read" }), ("AllowedGrantTypes", new[] { "authorization_code" })));
        Assert.Contains("Web portal", await GridNames(admin, "EngineClientGridVM"));

        await admin.Update("EngineClientEditVM", Values(("RedirectUris", new[] { "https://portal.example.org/callback" })));
        await admin.Command("EngineClientEditVM", "SaveEntity");
        await admin.Update("EngineClientEditVM", Values(("SelectedGuid", (string)edit["Guid"])));
        Assert.Equal(new[] { "https://portal.example.org/callback" }, edit["RedirectUris"].Select(x => (string)x));
        Assert.Equal(new[] { "openid", "orders.read" }, edit["ScopeRestrictions"].Select(x => (string)x).OrderBy(x => x));
    }

    [Fact]
    public async Task ManageIdentityResources()
    {
        await using var admin = await host.Connect();
        var edit = await Add(admin, "EngineIdentityResourceEditVM", Values(("Name", "profile"), ("DisplayName", "Your profile"), ("UserClaims", new[] { "name", "website" })));
        Assert.Contains("profile", await GridNames(admin, "EngineIdentityResourceGridVM"));
        await admin.Update("EngineIdentityResourceEditVM", Values(("SelectedGuid", (string)edit["Guid"])));
        Assert.Equal(new[] { "name", "website" }, edit["UserClaims"].Select(x => (string)x).OrderBy(x => x));
    }

    [Fact]
    public async Task PickAUser()
    {
        await using var admin = await host.Connect();
        var lookup = await admin.Request("EngineUserLookupVM");
        Assert.Contains(lookup["Items"], x => ((string)x["Value"]).Contains("admin"));
    }
}
