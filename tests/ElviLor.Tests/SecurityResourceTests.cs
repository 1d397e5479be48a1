/*
 * Checks the identity and security editors through an admin client: roles with claims, API
 * resources with scopes and secrets, clients, identity resources, security groups and the user
 * lookup. Most tests create a record with Screen.Add, reselect it by SelectedGuid and compare its
 * fields. UsePanel is the shared route through child panels such as claims, secrets and scopes,
 * and it relies on each panel's grid and edit screens being named after the panel. Secrets are
 * compared with Sha256, so the editors are expected to keep the Base64 SHA-256 of an entered
 * value, not the value itself.
 */
using Microsoft.AspNetCore.SignalR;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElviLor.Tests;

/// <summary>Roles, API resources with their scopes, clients and identity resources, and the user and role pickers.</summary>
[Collection("host")]
public class SecurityResourceTests(HostFixture host)
{
    /// <summary>
    /// Through a panel of the editor, on the record the editor shows: adds two records, reopens the
    /// record, edits the first, deletes the second, saves and reopens the record; answers the
    /// panel's rows then.
    /// </summary>
    internal static async Task<JToken> UsePanel(VmClient admin, string editor, string panel, Dictionary<string, object> first, Dictionary<string, object> second, Dictionary<string, object> edited)
    {
        // Names derive from the panel. For EngineRoleClaimVM, panel[..^2] drops the trailing VM,
        // giving EngineRoleClaimGridVM and EngineRoleClaimEditVM under
        // EngineRoleEditVM.EngineRoleClaimVM. guid is the parent record, read before anything
        // changes.
        string path = $"{editor}.{panel}", grid = $"{path}.{panel[..^2]}GridVM", edit = $"{path}.{panel[..^2]}EditVM", guid = (string)admin[editor]["Guid"];
        await admin.Request(path);
        await admin.Request(edit);
        foreach (var values in new[] { first, second })
        {
            // AddButton starts a blank child record; each one is saved on its own and must report
            // ChangeSuccess.
            await admin.Update(path, Screen.Values(("AddButton", true)));
            await admin.Update(edit, values);
            await admin.Command(edit, "SaveEntity");
            Assert.True((bool)admin[edit]["ChangeSuccess"], (string)admin[edit]["NotificationMessage"]);
        }
        // Reselecting the parent reloads the grid; the helper takes rows[0] and rows[1] to be the
        // first and second records added.
        await admin.Update(editor, Screen.Values(("SelectedGuid", guid)));
        var rows = (await admin.Request(grid))["Items"];
        await admin.Update(grid, Screen.Values(("EditButton", (string)rows[0]["Guid"])));
        await admin.Update(edit, edited);
        await admin.Command(edit, "SaveEntity");
        // The parent editor is saved after the delete, and reselecting shows what was stored, so
        // callers expect one row back.
        await admin.Update(grid, Screen.Values(("DeleteButton", (string)rows[1]["Guid"])));
        await admin.Command(editor, "SaveEntity");
        Assert.True((bool)admin[editor]["ChangeSuccess"], (string)admin[editor]["NotificationMessage"]);
        await admin.Update(editor, Screen.Values(("SelectedGuid", guid)));
        return (await admin.Request(grid))["Items"];
    }

    /// <summary>
    /// Base64 of the SHA-256 of the UTF-8 bytes, the form in which secret values are expected to
    /// come back.
    /// </summary>
    private static string Sha256(string value) => Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(value)));

    [Fact]
    public async Task ManageRoles()
    {
        await using var admin = await host.Connect();
        var edit = await Screen.Add(admin, "EngineRoleEditVM", Screen.Values(("RoleName", "Auditors")));
        Assert.Contains("Auditors", await Screen.GridValues(admin, "EngineRoleGridVM"));
        // The role must also be offered by the role lookup, matched on its display value.
        Assert.Contains(await admin.Request("EngineRoleLookupVM").ContinueWith(x => x.Result["Items"]), x => (string)x["Value"] == "Auditors");

        await admin.Update("EngineRoleEditVM", Screen.Values(("RoleName", "Reviewers")));
        await admin.Command("EngineRoleEditVM", "SaveEntity");
        Assert.Contains("Reviewers", await Screen.GridValues(admin, "EngineRoleGridVM"));
        // Asks the grid for a two-column ascending sort, the first column having no data field;
        // the Name values returned must already be in ordinal order.
        var sorted = (await Screen.Grid(admin, "EngineRoleGridVM", new { start = 0, length = 50, draw = 1, columns = new[] { new { data = "" }, new { data = "Name" } },
            order = new[] { new { column = 0, dir = "asc" }, new { column = 1, dir = "asc" } } })).Select(x => (string)x["Name"]).ToArray();
        Assert.Equal(sorted.Order(StringComparer.Ordinal), sorted);
        // Only the department claim remains: the level claim is deleted, and the edit replaces
        // Value while Type stays.
        var claim = (await UsePanel(admin, "EngineRoleEditVM", "EngineRoleClaimVM", Screen.Values(("Type", "department"), ("Value", "audit")),
            Screen.Values(("Type", "level"), ("Value", "2")), Screen.Values(("Value", "internal audit")))).Single();
        Assert.Equal(("department", "internal audit"), ((string)claim["Type"], (string)claim["Value"]));

        // Deleting the renamed role reports its message on the edit state and removes it from the
        // grid.
        await admin.Command("EngineRoleEditVM", "DeleteEntity");
        Assert.Equal("Role removed successfully.", (string)edit["NotificationMessage"]);
        Assert.DoesNotContain("Reviewers", await Screen.GridValues(admin, "EngineRoleGridVM"));
    }

    [Fact]
    public async Task ManageApiResourcesAndTheirScopes()
    {
        await using var admin = await host.Connect();
        // UserClaims is sent as an array and must come back unchanged after reselecting.
        var edit = await Screen.Add(admin, "EngineApiResourceEditVM", Screen.Values(("Name", "orders"), ("DisplayName", "Orders API"), ("UserClaims", new[] { "email" })));
        Assert.Contains("orders", await Screen.GridValues(admin, "EngineApiResourceGridVM"));

        const string scopes = "EngineApiResourceEditVM.EngineApiResourceScopeVM";
        await admin.Request(scopes);
        // The scope panel is driven by hand: add, fill, save, then Refresh the scope grid, which
        // must list exactly one scope with its description.
        await admin.Update(scopes, Screen.Values(("AddButton", true)));
        await admin.Request(scopes + ".EngineApiResourceScopeEditVM");
        await admin.Update(scopes + ".EngineApiResourceScopeEditVM", Screen.Values(("Name", "orders.read"), ("Description", "Read orders")));
        await admin.Command(scopes + ".EngineApiResourceScopeEditVM", "SaveEntity");
        var grid = await admin.Request(scopes + ".EngineApiResourceScopeGridVM");
        await admin.Update(scopes + ".EngineApiResourceScopeGridVM", Screen.Values(("Refresh", true)));
        Assert.Equal("Read orders", (string)grid["Items"].Single()["Description"]);

        await admin.Update("EngineApiResourceEditVM", Screen.Values(("SelectedGuid", (string)edit["Guid"])));
        Assert.Equal(new[] { "email" }, edit["UserClaims"].Select(x => (string)x));

        // A scope of no API resource can't be stored: the save fails, and the form can be saved again.
        const string alone = "EngineApiResourceScopeEditVM";
        await admin.Request(alone);
        // The failure surfaces as a HubException from the update; waiting for IsSaving false
        // checks that the saving flag is reset afterwards.
        await Assert.ThrowsAsync<HubException>(() => admin.Update(alone, Screen.Values(("Name", "orders.write"), ("Save", "x"))));
        Assert.False((bool)(await admin.WaitFor(alone, x => (bool?)x["IsSaving"] == false))["IsSaving"]);
        // The kept secret shows the edited description and the hash of the edited value.
        var secret = (await UsePanel(admin, "EngineApiResourceEditVM", "EngineApiResourceSecretVM", Screen.Values(("Description", "gateway"), ("Value", "api-secret-1")),
            Screen.Values(("Description", "old"), ("Value", "api-secret-2")), Screen.Values(("Description", "gateway, rotated"), ("Value", "api-secret-3")))).Single();
        Assert.Equal(("gateway, rotated", Sha256("api-secret-3")), ((string)secret["Description"], (string)secret["Value"]));
    }

    [Fact]
    public async Task AResourceSavedAfterItsScopesChangedKeepsThem()
    {
        await using var admin = await host.Connect();
        await Screen.Add(admin, "EngineApiResourceEditVM", Screen.Values(("Name", "invoices"), ("DisplayName", "Invoices API")));
        // The kept scope keeps its name while only its description changes, so scope edits survive
        // the parent resource being saved.
        var scope = (await UsePanel(admin, "EngineApiResourceEditVM", "EngineApiResourceScopeVM", Screen.Values(("Name", "invoices.read"), ("Description", "Read invoices")),
            Screen.Values(("Name", "invoices.write"), ("Description", "Write invoices")), Screen.Values(("Description", "Read all invoices")))).Single();
        Assert.Equal(("invoices.read", "Read all invoices"), ((string)scope["Name"], (string)scope["Description"]));
    }

    [Fact]
    public async Task ManageClients()
    {
        await using var admin = await host.Connect();
        // Redirect URIs, scope restrictions and grant types are sent as arrays; the grid is read
        // by its ClientName column.
        var edit = await Screen.Add(admin, "EngineClientEditVM", Screen.Values(("ClientId", "web"), ("ClientName", "Web portal"),
            ("RedirectUris", new[] { "https://portal.example.org/signin" }), ("ScopeRestrictions", new[] { "openid", "orders.read" }), ("AllowedGrantTypes", new[] { "authorization_code" })));
        Assert.Contains("Web portal", await Screen.GridValues(admin, "EngineClientGridVM", "ClientName"));

        // Replacing the redirect list must drop the old URI. Scope restrictions are compared after
        // sorting because their stored order is not part of the check.
        await admin.Update("EngineClientEditVM", Screen.Values(("RedirectUris", new[] { "https://portal.example.org/callback" })));
        await admin.Command("EngineClientEditVM", "SaveEntity");
        await admin.Update("EngineClientEditVM", Screen.Values(("SelectedGuid", (string)edit["Guid"])));
        Assert.Equal(new[] { "https://portal.example.org/callback" }, edit["RedirectUris"].Select(x => (string)x));
        Assert.Equal(new[] { "openid", "orders.read" }, edit["ScopeRestrictions"].Select(x => (string)x).OrderBy(x => x));

        // Editing only Expiration leaves the description and the hash of the first value
        // unchanged, and the expiry comes back as that date.
        var secret = (await UsePanel(admin, "EngineClientEditVM", "EngineClientSecretVM", Screen.Values(("Description", "web"), ("Value", "client-secret-1")),
            Screen.Values(("Description", "old"), ("Value", "client-secret-2")), Screen.Values(("Expiration", "2031-01-31T00:00:00Z")))).Single();
        Assert.Equal(("web", Sha256("client-secret-1"), new DateTime(2031, 1, 31)), ((string)secret["Description"], (string)secret["Value"], (DateTime)secret["Expiration"]));
    }

    [Fact]
    public async Task ManageIdentityResources()
    {
        await using var admin = await host.Connect();
        var edit = await Screen.Add(admin, "EngineIdentityResourceEditVM", Screen.Values(("Name", "profile"), ("DisplayName", "Your profile"), ("UserClaims", new[] { "name", "website" })));
        Assert.Contains("profile", await Screen.GridValues(admin, "EngineIdentityResourceGridVM"));
        await admin.Update("EngineIdentityResourceEditVM", Screen.Values(("SelectedGuid", (string)edit["Guid"])));
        // Claims are compared after sorting, since only their set is checked.
        Assert.Equal(new[] { "name", "website" }, edit["UserClaims"].Select(x => (string)x).OrderBy(x => x));
    }

    [Fact]
    public async Task ManageSecurityGroups()
    {
        await using var admin = await host.Connect();
        // The group editor is driven directly: after AddEntity, the first component in the lookup
        // is chosen before saving.
        const string editor = "SecurityGroupEditVM";
        var edit = await admin.Request(editor);
        await admin.Command(editor, "AddEntity");
        await admin.Update(editor, Screen.Values(("Name", "Auditors group")));
        await admin.Request(editor + ".EngineComponentLookupVM");
        await admin.Update(editor + ".EngineComponentLookupVM", Screen.Values(("SelectedKey", (string)edit["ComponentListVM"]["Items"].First()["Key"])));
        await admin.Command(editor, "SaveEntity");
        Assert.True((bool)edit["ChangeSuccess"], (string)edit["NotificationMessage"]);

        var guid = (string)edit["Guid"];
        // AddEntity before reselecting moves the editor off the record, so the values read after
        // reselecting come from the stored group rather than the form.
        await admin.Command(editor, "AddEntity");
        await admin.Update(editor, Screen.Values(("SelectedGuid", guid)));
        await admin.Update(editor, Screen.Values(("Description", "Reads the audit trail")));
        await admin.Command(editor, "SaveEntity");
        Assert.True((bool)edit["ChangeSuccess"], (string)edit["NotificationMessage"]);
        await admin.Command(editor, "AddEntity");
        await admin.Update(editor, Screen.Values(("SelectedGuid", guid)));
        Assert.Equal(("Auditors group", "Reads the audit trail"), ((string)edit["Name"], (string)edit["Description"]));
    }

    [Fact]
    public async Task PickAUser()
    {
        await using var admin = await host.Connect();
        var lookup = await admin.Request("EngineUserLookupVM");
        // The admin account must appear in the user lookup and be enabled.
        Assert.True((bool)lookup["Items"].Single(x => (string)x["Value"] == "admin")["IsEnabled"]);
    }
}
