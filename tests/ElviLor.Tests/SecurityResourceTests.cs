using Xunit;

namespace ElviLor.Tests;

/// <summary>Roles, API resources with their scopes, clients and identity resources, and the user and role pickers.</summary>
[Collection("host")]
public class SecurityResourceTests(HostFixture host)
{
    [Fact]
    public async Task ManageRoles()
    {
        await using var admin = await host.Connect();
        var edit = await Screen.Add(admin, "EngineRoleEditVM", Screen.Values(("RoleName", "Auditors")));
        Assert.Contains("Auditors", await Screen.GridValues(admin, "EngineRoleGridVM"));
        Assert.Contains(await admin.Request("EngineRoleLookupVM").ContinueWith(x => x.Result["Items"]), x => (string)x["Value"] == "Auditors");

        await admin.Update("EngineRoleEditVM", Screen.Values(("RoleName", "Reviewers")));
        await admin.Command("EngineRoleEditVM", "SaveEntity");
        Assert.Contains("Reviewers", await Screen.GridValues(admin, "EngineRoleGridVM"));

        await admin.Command("EngineRoleEditVM", "DeleteEntity");
        Assert.Equal("Role removed successfully.", (string)edit["NotificationMessage"]);
        Assert.DoesNotContain("Reviewers", await Screen.GridValues(admin, "EngineRoleGridVM"));
    }

    [Fact]
    public async Task ManageApiResourcesAndTheirScopes()
    {
        await using var admin = await host.Connect();
        var edit = await Screen.Add(admin, "EngineApiResourceEditVM", Screen.Values(("Name", "orders"), ("DisplayName", "Orders API"), ("UserClaims", new[] { "email" })));
        Assert.Contains("orders", await Screen.GridValues(admin, "EngineApiResourceGridVM"));

        const string scopes = "EngineApiResourceEditVM.EngineApiResourceScopeVM";
        await admin.Request(scopes);
        await admin.Update(scopes, Screen.Values(("AddButton", true)));
        await admin.Request(scopes + ".EngineApiResourceScopeEditVM");
        await admin.Update(scopes + ".EngineApiResourceScopeEditVM", Screen.Values(("Name", "orders.read"), ("Description", "Read orders")));
        await admin.Command(scopes + ".EngineApiResourceScopeEditVM", "SaveEntity");
        var grid = await admin.Request(scopes + ".EngineApiResourceScopeGridVM");
        await admin.Update(scopes + ".EngineApiResourceScopeGridVM", Screen.Values(("Refresh", true)));
        Assert.Equal("Read orders", (string)grid["Items"].Single()["Description"]);

        await admin.Update("EngineApiResourceEditVM", Screen.Values(("SelectedGuid", (string)edit["Guid"])));
        Assert.Equal(new[] { "email" }, edit["UserClaims"].Select(x => (string)x));
    }

    [Fact]
    public async Task ManageClients()
    {
        await using var admin = await host.Connect();
        var edit = await Screen.Add(admin, "EngineClientEditVM", Screen.Values(("ClientId", "web"), ("ClientName", "Web portal"),
            ("RedirectUris", new[] { "https://portal.example.org/signin" }), ("ScopeRestrictions", new[] { "openid", "orders.read" }), ("AllowedGrantTypes", new[] { "authorization_code" })));
        Assert.Contains("Web portal", await Screen.GridValues(admin, "EngineClientGridVM", "ClientName"));

        await admin.Update("EngineClientEditVM", Screen.Values(("RedirectUris", new[] { "https://portal.example.org/callback" })));
        await admin.Command("EngineClientEditVM", "SaveEntity");
        await admin.Update("EngineClientEditVM", Screen.Values(("SelectedGuid", (string)edit["Guid"])));
        Assert.Equal(new[] { "https://portal.example.org/callback" }, edit["RedirectUris"].Select(x => (string)x));
        Assert.Equal(new[] { "openid", "orders.read" }, edit["ScopeRestrictions"].Select(x => (string)x).OrderBy(x => x));
    }

    [Fact]
    public async Task ManageIdentityResources()
    {
        await using var admin = await host.Connect();
        var edit = await Screen.Add(admin, "EngineIdentityResourceEditVM", Screen.Values(("Name", "profile"), ("DisplayName", "Your profile"), ("UserClaims", new[] { "name", "website" })));
        Assert.Contains("profile", await Screen.GridValues(admin, "EngineIdentityResourceGridVM"));
        await admin.Update("EngineIdentityResourceEditVM", Screen.Values(("SelectedGuid", (string)edit["Guid"])));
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
