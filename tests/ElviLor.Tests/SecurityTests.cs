/*
 * Checks sign-in, account creation, renaming, roles, claims, passwords, disabling and deletion by
 * driving the user editor, user list and user grid through signed-in screen connections. AddUser
 * opens the master screen, list and editor in that order, then adds and saves. It returns the
 * editor state, which tests read again after later commands. Select picks a listed user by name so
 * the editor reloads it. Some checks skip the screens and ask the identity feature of the shared
 * manager directly whether roles were removed.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Identity.Feature;
using ElviLor.Managers.Engine;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElviLor.Tests;

/// <summary>Signing in, and the security screens: users, roles, API resources, clients, identity resources.</summary>
[Collection("host")]
public class SecurityTests(HostFixture host)
{
    private const string Users = "EngineUserMasterVM.EngineUserEditVM";
    private const string UserList = "EngineUserMasterVM.EngineUserListVM";

    /// <summary>Creates a user through the user screen, signed in as the administrator.</summary>
    internal static async Task<JObject> AddUser(VmClient admin, string userName, string password, params string[] roles)
    {
        // The master screen is requested before its dotted list and editor children, the order
        // every test here keeps.
        await admin.Request("EngineUserMasterVM");
        await admin.Request(UserList);
        var edit = await admin.Request(Users);
        await admin.Command(Users, "AddEntity");
        await admin.Update(Users, Screen.Values(("UserName", userName), ("Password", password), ("Email", userName + "@example.org"), ("AllowLogin", true), ("UserRoles", roles)));
        await admin.Command(Users, "SaveEntity");
        // A refused save, such as one with a taken name, shows as ChangeSuccess false with a
        // NotificationMessage in this state, not as an exception.
        return edit;
    }

    /// <summary>Opens the user of the list in the editor, which loads it afresh.</summary>
    private static async Task Select(VmClient admin, string userName)
    {
        // List items hold the guid as Key and the user name as Value; First throws if the name is
        // not listed.
        var guid = (string)admin[UserList]["Items"].First(x => (string)x["Value"] == userName)["Key"];
        await admin.Update(Users, Screen.Values(("SelectedGuid", guid)));
    }

    [Fact]
    public async Task AWrongPasswordIsRefused()
    {
        // Any exception counts, because a refused sign-in surfaces while connecting.
        await Assert.ThrowsAnyAsync<Exception>(() => host.Connect("admin", "not-the-password"));
    }

    [Fact]
    public async Task ManageUserAccounts()
    {
        await using var admin = await host.Connect();
        var edit = await AddUser(admin, "carol", "Carol-Pass-1", "User");
        Assert.True((bool)edit["ChangeSuccess"], (string)edit["NotificationMessage"]);
        // Three value sets go through the editor's claim panel; afterwards exactly one claim must
        // be left, typed employee_id with value E-2.
        var claim = (await SecurityResourceTests.UsePanel(admin, Users, "EngineUserClaimVM", Screen.Values(("Type", "employee_id"), ("Value", "E-1")),
            Screen.Values(("Type", "team"), ("Value", "blue")), Screen.Values(("Value", "E-2")))).Single();
        Assert.Equal(("employee_id", "E-2"), ((string)claim["Type"], (string)claim["Value"]));
        Assert.Contains(admin[UserList]["Items"], x => (string)x["Value"] == "carol");

        await admin.Update(Users, Screen.Values(("UserName", "caroline"), ("Email", "caroline@example.org"), ("UserRoles", new[] { "User", "Administrator" })));
        await admin.Command(Users, "SaveEntity");
        Assert.True((bool)edit["ChangeSuccess"], (string)edit["NotificationMessage"]);
        // The role grid opens here only because the renamed account now holds Administrator.
        await using (var caroline = await host.Connect("caroline", "Carol-Pass-1"))
            await caroline.Request("EngineRoleGridVM");

        await Select(admin, "caroline");
        Assert.Equal(new[] { "Administrator", "User" }, edit["UserRoles"].Select(x => (string)x).OrderBy(x => x));
        // Administrator is dropped and a new password is sent in one save; ChangePassword then
        // applies it, and the next sign-in uses it.
        await admin.Update(Users, Screen.Values(("UserRoles", new[] { "User" }), ("Password", "Carol-Pass-2")));
        await admin.Command(Users, "SaveEntity");
        await admin.Update(Users, Screen.Values(("ChangePassword", true)));
        Assert.Equal("Password has been changed.", (string)edit["NotificationMessage"]);
        await using (var caroline = await host.Connect("caroline", "Carol-Pass-2"))
            await Assert.ThrowsAsync<HubException>(() => caroline.Request("EngineRoleGridVM"));

        await admin.Update(Users, Screen.Values(("AllowLogin", false)));
        await admin.Command(Users, "SaveEntity");
        await Assert.ThrowsAnyAsync<Exception>(() => host.Connect("caroline", "Carol-Pass-2"));
        // The user lookup still lists the disabled account, marked IsEnabled false.
        Assert.False((bool)(await admin.Request("EngineUserLookupVM"))["Items"].Single(x => (string)x["Value"] == "caroline")["IsEnabled"]);
        await Select(admin, "caroline");
        await admin.Update(Users, Screen.Values(("AllowLogin", true)));
        await admin.Command(Users, "SaveEntity");
        await (await host.Connect("caroline", "Carol-Pass-2")).DisposeAsync();

        var guid = GuidString.Parse((string)edit["Guid"]);
        // The client account grid still shows the name given before the rename, and must lose it
        // once the user is deleted.
        Assert.Contains("carol", await Screen.GridValues(admin, "EngineClientAccountGridVM", "DisplayName"));
        await admin.Command(Users, "DeleteEntity");
        await admin.Update(UserList, Screen.Values(("Refresh", true)));
        Assert.DoesNotContain(admin[UserList]["Items"], x => (string)x["Value"] == "caroline");
        Assert.DoesNotContain("carol", await Screen.GridValues(admin, "EngineClientAccountGridVM", "DisplayName"));
        // The deleted account's guid must have no roles left in the identity feature.
        Assert.Empty(BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IIdentityCarbonFeature>().GetUserRolesByAccountGuid(guid));
    }

    [Fact]
    public async Task RemovingAUserFromTheGridRemovesItsRolesAndClientAccount()
    {
        await using var admin = await host.Connect();
        var guid = (string)(await AddUser(admin, "heidi", "Heidi-Pass-1", "User"))["Guid"];
        await admin.Request("EngineUserGridVM");
        // Remove takes the user's guid; this grid path must clear the client account and roles
        // just as the editor's DeleteEntity does.
        await admin.Update("EngineUserGridVM", Screen.Values(("Remove", guid)));
        Assert.DoesNotContain("heidi", await Screen.GridValues(admin, "EngineClientAccountGridVM", "DisplayName"));
        Assert.Empty(BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IIdentityCarbonFeature>().GetUserRolesByAccountGuid(GuidString.Parse(guid)));
    }

    [Fact]
    public async Task TheUserEditorSavesAgainInOneSession()
    {
        await using var admin = await host.Connect();
        await AddUser(admin, "grace", "Grace-Pass-1", "User");
        // Four saves in one editor session: renamed away and back, then login disabled and
        // enabled, each starting from what the last left.
        foreach (var value in new (string, object)[] { ("UserName", "gracie"), ("UserName", "grace"), ("AllowLogin", false), ("AllowLogin", true) })
        {
            await admin.Update(Users, Screen.Values(value));
            await admin.Command(Users, "SaveEntity");
        }
        await (await host.Connect("grace", "Grace-Pass-1")).DisposeAsync();
    }

    [Fact]
    public async Task ADuplicateUserNameIsRefused()
    {
        await using var admin = await host.Connect();
        var edit = await AddUser(admin, "admin", "Another-Pass-1");
        Assert.False((bool)edit["ChangeSuccess"]);
        Assert.Contains("already taken", (string)edit["NotificationMessage"]);

        await AddUser(admin, "erin", "Erin-Pass-1");
        // The name check ignores case, and the message quotes the name as typed; the refused
        // rename keeps the stored name.
        await admin.Update(Users, Screen.Values(("UserName", "ADMIN")));
        await admin.Command(Users, "SaveEntity");
        Assert.False((bool)edit["ChangeSuccess"]);
        Assert.Contains("'ADMIN' is already taken", (string)edit["NotificationMessage"]);
        await (await host.Connect("erin", "Erin-Pass-1")).DisposeAsync();
    }

    [Fact]
    public async Task RemovingARoleTheUserLacksChangesNothing()
    {
        await using var admin = await host.Connect();
        await AddUser(admin, "dave", "Dave-Pass-1", "User");
        var identity = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IIdentityCarbonFeature>();
        var dave = identity.GetAllUsers().Single(x => x.UserName == "dave");
        var administrator = identity.GetUserAccountByGuid(identity.GetAllUsers().Single(x => x.UserName == "admin").Guid).Roles.Single().Role;

        // The user never had this role, so removing it must not throw and must leave the User role
        // in place.
        identity.RemoveRoleFromAccountByGuid(dave.Guid, administrator.Guid);

        Assert.Equal(new[] { "User" }, identity.GetUserRolesByAccountGuid(dave.Guid));
    }
}
