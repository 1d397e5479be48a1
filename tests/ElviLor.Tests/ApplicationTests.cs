/*
 * Drives the application editor over a view-model client connected as an administrator.
 * Applications are added through the top editor, and their bindings, proxy routes, rewrite rules
 * and IP filters through panels nested under it. Each part is added through the panel's AddButton
 * and editor, then read back from the panel's grid after a refresh. Tests in the "host" collection
 * share one host fixture, so names such as "Shop" or "Intranet" are looked up by value in the
 * lookups rather than assumed to be the only rows.
 */
using Newtonsoft.Json.Linq;
using Xunit;
using static ElviLor.Tests.Screen;

namespace ElviLor.Tests;

/// <summary>Applications with their host bindings, proxy routes, rewrite rules and IP filters.</summary>
[Collection("host")]
public class ApplicationTests(HostFixture host)
{
    private const string Editor = "EngineApplicationEditVM";

    private static async Task<JObject> AddApplication(VmClient admin, string name)
    {
        var edit = await admin.Request(Editor);
        await admin.Command(Editor, "AddEntity");
        // The first run-as user in the editor's list is used, because the editor's answer above
        // carries that list.
        var runAs = (string)edit["RunAsUserListVM"]["Items"].First()["Key"];
        await admin.Update(Editor, Values(("Name", name), ("SiteName", name + " site"), ("StartupType", 1), ("RunAsUserGuid", runAs)));
        await admin.Command(Editor, "SaveEntity");
        // The save must report success, and the editor's notification becomes the failure text.
        Assert.True((bool)edit["ChangeSuccess"], (string)edit["NotificationMessage"]);
        return edit;
    }

    /// <summary>Adds a part through an application's panel and reads the panel's grid back.</summary>
    private static async Task<JArray> AddPart(VmClient admin, string panel, string editor, string grid, Dictionary<string, object> values)
    {
        // Nested view-models are addressed by dotted paths below the editor, such as
        // "EngineApplicationEditVM.EngineApplicationRewriteVM".
        var path = $"{Editor}.{panel}";
        await admin.Request(path);
        // AddButton on the panel prepares its editor for a new part, which is requested and filled
        // next.
        await admin.Update(path, Values(("AddButton", true)));
        await admin.Request($"{path}.{editor}");
        await admin.Update($"{path}.{editor}", values);
        await admin.Command($"{path}.{editor}", "SaveEntity");
        return await Rows(admin, panel, grid);
    }

    private static async Task<JArray> Rows(VmClient admin, string panel, string grid)
    {
        var state = await admin.Request($"{Editor}.{panel}.{grid}");
        // The state is requested before Refresh is sent, and the items are read afterwards, so
        // they reflect the reload.
        await admin.Update($"{Editor}.{panel}.{grid}", Values(("Refresh", true)));
        return (JArray)state["Items"];
    }

    [Fact]
    public async Task ManageApplicationsAndTheirParts()
    {
        await using var admin = await host.Connect();
        var edit = await AddApplication(admin, "Shop");
        Assert.Contains("Shop", await GridValues(admin, "EngineApplicationGridVM"));

        var bindings = await AddPart(admin, "EngineApplicationBindingVM", "EngineApplicationBindingEditVM", "EngineApplicationBindingGridVM", Values(("IPV4Address", "127.0.0.1"), ("Type", "http")));
        // Each grid holds exactly one row here, because the application was new and was given only
        // this part.
        Assert.Equal("127.0.0.1", (string)bindings.Single()["IPV4Address"]);
        var routes = await AddPart(admin, "EngineApplicationProxyVM", "EngineApplicationProxyEditVM", "EngineApplicationProxyGridVM", Values(("Route", "/api/{**rest}"), ("ReverseRoute", "http://127.0.0.1:5001/{**rest}")));
        Assert.Equal("/api/{**rest}", (string)routes.Single()["Route"]);
        var rules = await AddPart(admin, "EngineApplicationRewriteVM", "EngineApplicationRewriteEditVM", "EngineApplicationRewriteGridVM", Values(("Regex", "^old/(.*)"), ("Replacement", "new/$1")));
        Assert.Equal("new/$1", (string)rules.Single()["Replacement"]);
        var filters = await AddPart(admin, "EngineApplicationFiltersVM", "EngineApplicationFiltersEditVM", "EngineApplicationFiltersGridVM", Values(("Whitelist", "127.0.0.0/8")));
        Assert.Equal("127.0.0.0/8", (string)filters.Single()["Whitelist"]);

        // Filtering passes over what a part leaves empty: the binding's IPv6 address, the filter's black list.
        foreach (var (panel, grid, term) in new[] { ("EngineApplicationBindingVM", "EngineApplicationBindingGridVM", "http"), ("EngineApplicationFiltersVM", "EngineApplicationFiltersGridVM", "127.0.0") })
        {
            await admin.Update($"{Editor}.{panel}.{grid}", Values(("FilterText", term), ("Refresh", true)));
            Assert.Single(admin[$"{Editor}.{panel}.{grid}"]["Items"]);
        }

        // A binding belongs to its application: another application lists none.
        await AddApplication(admin, "Blog site");
        // Adding "Blog site" leaves it in the editor, so its binding grid is empty.
        Assert.Empty(await Rows(admin, "EngineApplicationBindingVM", "EngineApplicationBindingGridVM"));

        var shop = (string)(await admin.Request("EngineApplicationLookupVM"))["Items"].Single(x => (string)x["Value"] == "Shop")["Key"];
        // Selecting Shop by its lookup key reloads the editor, and the assertions read the
        // reloaded StartupType, SiteName and binding.
        await admin.Update(Editor, Values(("SelectedGuid", shop)));
        Assert.Equal(1, (int)edit["StartupType"]);
        Assert.Equal("Shop site", (string)edit["SiteName"]);
        Assert.Single(await Rows(admin, "EngineApplicationBindingVM", "EngineApplicationBindingGridVM"));
    }

    [Fact]
    public async Task PickAnApplicationsLookupsAndRemoveIt()
    {
        await using var admin = await host.Connect();
        await AddApplication(admin, "Intranet base");
        var edit = await AddApplication(admin, "Intranet");
        var chosen = new List<(string Property, string Key)>();
        foreach (var (lookup, property) in new[] { ("EngineCultureLookupVM", "CultureGuid"), ("EngineTimeZoneLookupVM", "TimezoneGuid"),
            ("EngineCurrencyLookupVM", "CurrencyGuid"), ("EngineCountryLookupVM", "CountryGuid"), ("EngineApplicationLookupVM", "DependantApplicationGuid") })
        {
            var items = (await admin.Request($"{Editor}.{lookup}"))["Items"];
            // Each lookup is set to "Intranet base" where it lists that value, otherwise to its
            // last item. For example, the application lookup picks the other application, and the
            // culture lookup picks its last culture.
            var key = (string)(items.SingleOrDefault(x => (string)x["Value"] == "Intranet base") ?? items.Last())["Key"];
            await admin.Update($"{Editor}.{lookup}", Values(("SelectedKey", key)));
            chosen.Add((property, key));
        }
        await admin.Command(Editor, "SaveEntity");
        var intranet = (string)(await admin.Request("EngineApplicationLookupVM"))["Items"].Single(x => (string)x["Value"] == "Intranet")["Key"];
        // AddEntity clears the editor first, so the values checked next can only come from
        // reloading the saved application.
        await admin.Command(Editor, "AddEntity");
        await admin.Update(Editor, Values(("SelectedGuid", intranet)));
        // Every lookup key chosen before the save must come back in its property after the reload.
        Assert.All(chosen, x => Assert.Equal(x.Key, (string)edit[x.Property]));

        await admin.Command(Editor, "DeleteEntity");
        Assert.Equal("Application removed successfully.", (string)edit["NotificationMessage"]);
    }
}
