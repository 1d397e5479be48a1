/*
 * Exercises the directory editors, lists, grids and lookups through the hub. Records are added
 * with the Screen helpers, found again in grids or lookups, changed, and deleted through commands
 * on the same editor. An editor acts on the record it last loaded, so the order of the Add, Update
 * and Command calls decides which record a save or delete touches. The state objects the client
 * returns are updated in place by later pushes, so results such as NotificationMessage are read
 * from objects obtained earlier. All tests share one host, so some use unique names or filters to
 * keep other tests' rows out of their assertions.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using Newtonsoft.Json.Linq;
using Xunit;
using static ElviLor.Tests.Screen;

namespace ElviLor.Tests;

/// <summary>The directory screens without components.</summary>
[Collection("host")]
public class DirectoryTests(HostFixture host)
{
    [Fact]
    public async Task ManageContacts()
    {
        await using var admin = await host.Connect();
        // edit is the editor's state object, and its NotificationMessage is read after the later
        // commands.
        var edit = await Add(admin, "EngineContactEditVM", Values(("FirstName", "Ada"), ("LastName", "Lovelace"), ("EmailAddress", "ada@example.org")));
        await Add(admin, "EngineContactEditVM", Values(("FirstName", "Alan"), ("LastName", "Turing")));
        Assert.Contains(await admin.Request("EngineContactLookupVM").ContinueWith(x => x.Result["Items"]), x => ((string)x["Value"]).Contains("Turing"));

        // The editor still holds the second contact added, so this email and the save below apply
        // to it, and the delete further down removes it.
        await admin.Update("EngineContactEditVM", Values(("EmailAddress", "alan@example.org")));
        await admin.Command("EngineContactEditVM", "SaveEntity");
        Assert.Equal("Contact saved successfully.", (string)edit["NotificationMessage"]);

        // Sorted by email in descending order with a page of one row, the address beginning "alan"
        // comes before "ada", so the single row is the second contact.
        var rows = await Grid(admin, "EngineContactGridVM", new { start = 0, length = 1, draw = 1, columns = new[] { new { data = "EmailAddress" } }, order = new[] { new { column = 0, dir = "desc" } } });
        Assert.Equal("Alan Turing", (string)rows.Single()["Name"]);
        // The upper-case term still matches, so a Contains filter compares without regard to case.
        rows = await Grid(admin, "EngineContactGridVM", new { start = 0, length = 10, draw = 2, filter = new[] { new { field = "LastName", term = "LOVE", method = "Contains" } } });
        Assert.Equal("Ada Lovelace", (string)rows.Single()["Name"]);

        await admin.Command("EngineContactEditVM", "DeleteEntity");
        Assert.Equal("Contact removed successfully.", (string)edit["NotificationMessage"]);
    }

    [Fact]
    public async Task LookupsFilterPastEmptyFields()
    {
        await using var admin = await host.Connect();
        // A contact with no first name and a variable with no values at all leave empty fields,
        // which the lookup filters below must pass over.
        await Add(admin, "EngineContactEditVM", Values(("CompanyName", "Nameless Ltd"), ("LastName", "Hopper")));
        await Add(admin, "EngineVariableEditVM", Values());
        var contacts = await admin.Request("EngineContactLookupVM");
        await admin.Update("EngineContactLookupVM", Values(("FilterText", "hopper"), ("Filter", true)));
        Assert.Contains(contacts["Items"], x => ((string)x["Value"]).Contains("Hopper"));
        var variables = await admin.Request("EngineVariableLookupVM");
        await admin.Update("EngineVariableLookupVM", Values(("FilterText", "no such variable"), ("Filter", true)));
        // A filter that matches nothing leaves an empty list rather than failing on the empty
        // fields.
        Assert.Empty(variables["Items"]);
        await admin.Command("EngineVariableEditVM", "DeleteEntity");
    }

    /// <summary>The organisational unit's grid sorts and filters on the fields its record inherits, and its form stores them.</summary>
    [Fact]
    public async Task ManageOrganisationalUnits()
    {
        await using var admin = await host.Connect();
        const string editor = "EngineOrganisationalUnitEditVM";
        // A fresh id in every name lets the grid filter pick out just this run's two units in a
        // host shared with other tests.
        var id = Guid.NewGuid().ToString("N");
        var edit = await admin.Request(editor);
        var local = (string)edit["Sources"].Single(x => (string)x["Value"] == "Local")["Key"];
        foreach (var name in new[] { "Zeta", "Alpha" })
            await Add(admin, editor, Values(("Name", $"{name} {id}"), ("Description", name + " team"), ("Source", local)));
        var rows = await Grid(admin, "EngineOrganisationGridVM", new { start = 0, length = 10, draw = 1, columns = new[] { new { data = "Name" } },
            order = new[] { new { column = 0, dir = "asc" } }, filter = new[] { new { field = "Name", term = id, method = "Contains" } } });
        Assert.Equal(new[] { $"Alpha {id}", $"Zeta {id}" }, rows.Select(x => (string)x["Name"]));

        // The "$opened" suffix makes a second editor instance, separate from the one the records
        // were added through.
        var opened = await admin.Request(editor + "$opened");
        // After the ascending sort, row 1 is the Zeta unit.
        await admin.Update(editor + "$opened", Values(("SelectedGuid", (string)rows[1]["Guid"])));
        Assert.Equal(($"Zeta {id}", "Zeta team", local), ((string)opened["Name"], (string)opened["Description"], (string)opened["Source"]));
        // Both end dates of the opened record come back as JSON null.
        Assert.Equal(JTokenType.Null, opened["VersionEndDate"].Type);
        Assert.Equal(JTokenType.Null, opened["EffectiveToDate"].Type);
    }

    [Fact]
    public async Task AnIdentityWithoutAProviderHasNone()
    {
        await using var admin = await host.Connect();
        await Add(admin, "EngineIdentityProviderEditVM", Values(("Name", "Staff directory")));
        const string editor = "EngineIdentityEditVM";
        var edit = await Add(admin, editor, Values(("Name", "Staff login"), ("IdentityProviderGuid", await KeyOf(admin, "EngineIdentityProviderLookupVM", "Staff directory"))));
        await Add(admin, editor, Values(("Name", "Local login")));
        await admin.Update(editor, Values(("SelectedGuid", await KeyOf(admin, "EngineIdentityLookupVM", "Staff login"))));
        await admin.Update(editor, Values(("SelectedGuid", await KeyOf(admin, "EngineIdentityLookupVM", "Local login"))));
        // The state from adding the first identity is reused. Loading the identity with no
        // provider sets IdentityProviderGuid back to Guid.Empty instead of keeping the provider of
        // the record shown before.
        Assert.Equal(Guid.Empty.ToString(), (string)edit["IdentityProviderGuid"]);
    }

    /// <summary>How many records a list or grid screen shows.</summary>
    private static async Task<int> Count(VmClient admin, string screen)
    {
        // Grid screens are counted by the rows of one page of up to 100, so the result is never
        // above 100.
        if (screen.Contains("Grid"))
            return (await Grid(admin, screen, new { start = 0, length = 100, draw = 1 })).Count;
        // List screens are requested, then refreshed so they reload, and then their Count is read
        // from the state the refresh updated.
        var state = await admin.Request(screen);
        await admin.Update(screen, Values(("Refresh", true)));
        return (int)state["Count"];
    }

    /// <summary>Each row is one screen: its list or grid, and its editor.</summary>
    [Theory]
    [InlineData("EngineOrganisationGridVM", "EngineOrganisationalUnitEditVM", "Organisational Unit removed successfully.")]
    [InlineData("EngineVariableGridVM", "EngineVariableEditVM", "Variable removed successfully.")]
    [InlineData("EnginePersonListVM", "EnginePersonEditVM", "Person removed successfully.")]
    [InlineData("EnginePositionGridVM", "EnginePositionEditVM", "Position removed successfully.")]
    [InlineData("EnginePackageMasterVM.EnginePackageListVM", "EnginePackageMasterVM.EnginePackageEditVM", "Package removed successfully.")]
    [InlineData("EnginePackageStoreMasterVM.EnginePackageStoreListVM", "EnginePackageStoreMasterVM.EnginePackageStoreEditVM", "Package Store removed successfully.")]
    public async Task ManageASimpleDirectoryRecord(string list, string editor, string removed)
    {
        await using var admin = await host.Connect();
        // A nested path such as EnginePackageMasterVM.EnginePackageListVM needs its parent, the
        // part before the first dot, to be requested first.
        if (list.Contains('.'))
            await admin.Request(list.Split('.')[0]);
        var before = await Count(admin, list);
        // Adding with no values saves a record with its defaults. This must raise the count by
        // one, and the delete after it must bring the count back.
        var edit = await Add(admin, editor, Values());
        Assert.Equal(before + 1, await Count(admin, list));
        await admin.Command(editor, "DeleteEntity");
        Assert.Equal(removed, (string)edit["NotificationMessage"]);
        Assert.Equal(before, await Count(admin, list));
    }

    /// <summary>The tags of a tree, depth first, as "name" or "parent/name".</summary>
    private static IEnumerable<(string Path, string Guid)> Tags(JToken items, string parent = null) =>
        items.SelectMany(x => new[] { ((parent == null ? "" : parent + "/") + (string)x["text"], (string)x["id"]) }
            .Concat(Tags(x["items"] ?? new JArray(), (parent == null ? "" : parent + "/") + (string)x["text"])));

    [Fact]
    public async Task ManageTagSetsAndTheirTagTrees()
    {
        await using var admin = await host.Connect();
        const string set = "EngineTagSetEditVM", tag = "EngineTagSetEditVM.EngineTagEditVM";
        // state is the set editor's state. Its TreeVM.Data holds the tag tree, which Tags flattens
        // depth first into paths such as "Red/Dark red".
        var state = await Add(admin, set, Values(("Name", "Colours")));
        Assert.Contains("Colours", await GridValues(admin, "EngineTagSetGridVM"));
        // Finds a tag by its path in the tree as it stands when called, so a renamed or moved tag
        // must be named by its new path. Inside this method, the name Guid refers to this
        // function, not to System.Guid.
        string Guid(string path) => Tags(state["TreeVM"]["Data"]).Single(x => x.Path == path).Guid;

        // With no tag selected, each added tag becomes a root, in the order added.
        foreach (var name in new[] { "Red", "Blue" })
            await admin.Update(set, Values(("AddTagName", name), ("AddTag", true)));
        // Selecting Red first makes the added tag a child of Red.
        await admin.Update(set, Values(("SelectedTagGuid", Guid("Red")), ("AddTagName", "Dark red"), ("AddTag", true)));
        Assert.Equal(new[] { "Red", "Red/Dark red", "Blue" }, Tags(state["TreeVM"]["Data"]).Select(x => x.Path));

        // The set's tag editor holds Red, the tag last selected in the set, so the save below
        // renames Red to Crimson and its child's path becomes Crimson/Dark red.
        await admin.Request(tag);
        await admin.Update(tag, Values(("Name", "Crimson")));
        await admin.Command(tag, "SaveEntity");
        // "over" drops the source onto the destination as its child, so Dark red moves under Blue.
        await admin.Update(set, Values(("DragDropTag", new { SourceTagGuid = Guid("Crimson/Dark red"), DestinationTagGuid = Guid("Blue"), DropPosition = "over" })));
        // The tree screen is requested to read the tree as it is after the move.
        var tree = await admin.Request(set + ".EngineTagTreeVM");
        Assert.Equal(new[] { "Crimson", "Blue", "Blue/Dark red" }, Tags(tree["Data"]).Select(x => x.Path));

        // Deleting Blue also removes its child Dark red, which leaves only Crimson.
        await admin.Update(set, Values(("SelectedTagGuid", Guid("Blue"))));
        await admin.Command(tag, "DeleteEntity");
        Assert.Equal(new[] { "Crimson" }, Tags(state["TreeVM"]["Data"]).Select(x => x.Path));

        // Dropped before or after a sibling, a tag goes between it and the next, and the others make room.
        foreach (var name in new[] { "Blue", "Green" })
            await admin.Update(set, Values(("AddTagName", name), ("AddTag", true)));
        // Green dropped after Crimson goes between Crimson and Blue, giving Crimson, Green, Blue.
        await admin.Update(set, Values(("DragDropTag", new { SourceTagGuid = Guid("Green"), DestinationTagGuid = Guid("Crimson"), DropPosition = "after" })));
        Assert.Equal(new[] { "Crimson", "Green", "Blue" }, Tags((await admin.Request(set + ".EngineTagTreeVM"))["Data"]).Select(x => x.Path));
        // Crimson dropped before Blue goes between Green and Blue, giving Green, Crimson, Blue.
        await admin.Update(set, Values(("DragDropTag", new { SourceTagGuid = Guid("Crimson"), DestinationTagGuid = Guid("Blue"), DropPosition = "before" })));
        Assert.Equal(new[] { "Green", "Crimson", "Blue" }, Tags((await admin.Request(set + ".EngineTagTreeVM"))["Data"]).Select(x => x.Path));

        // A new tag is refused only when its name is taken.
        foreach (var saved in new[] { true, false })
        {
            // On the first pass, Yellow is saved. On the second pass, another tag with the same
            // name is added, and its ChangeSuccess is false. admin[tag] reads the client's current
            // state for the tag editor.
            await admin.Command(tag, "AddEntity");
            await admin.Update(tag, Values(("Name", "Yellow")));
            await admin.Command(tag, "SaveEntity");
            Assert.Equal(saved, (bool)admin[tag]["ChangeSuccess"]);
        }

        // A second set named Colours is refused, and the set editor's notification says so.
        await admin.Command(set, "AddEntity");
        await admin.Update(set, Values(("Name", "Colours")));
        await admin.Command(set, "SaveEntity");
        Assert.Equal("Tag Set 'Colours' already exists.", (string)state["NotificationMessage"]);
    }

    /// <summary>A tag added in the tag editor belongs to the set it is edited in, and goes with it.</summary>
    [Fact]
    public async Task ATagAddedInTheTagEditorBelongsToItsSet()
    {
        await using var admin = await host.Connect();
        const string set = "EngineTagSetEditVM";
        await Add(admin, set, Values(("Name", "Fruit")));
        // The tag is added through the set's own tag editor, so it belongs to the Fruit set.
        await Add(admin, set + ".EngineTagEditVM", Values(("Name", "Apple")));
        var apple = Tags((await admin.Request(set + ".EngineTagTreeVM"))["Data"]).Single(x => x.Path == "Apple").Guid;
        // Deleting the set deletes its tags too, so a standalone tag editor can no longer load
        // Apple.
        await admin.Command(set, "DeleteEntity");
        var edit = await admin.Request("EngineTagEditVM");
        await admin.Update("EngineTagEditVM", Values(("SelectedGuid", apple)));
        Assert.False((bool)edit["EntityLoaded"]);
    }

    [Fact]
    public async Task TagsAddedInTheSetsTagEditorShowInItsOpenTree()
    {
        await using var admin = await host.Connect();
        // The set's state is kept so its tree can be checked after each add without requesting the
        // tree again.
        var set = await Add(admin, "EngineTagSetEditVM", Values(("Name", "Trees")));
        var shown = new List<string>();
        foreach (var tag in new[] { "Oak", "Elm" })
        {
            await Add(admin, "EngineTagSetEditVM.EngineTagEditVM", Values(("Name", tag)));
            shown.Add(tag);
            // After each add, the open tree lists every tag added so far, in the order added.
            Assert.Equal(shown, Tags(set["TreeVM"]["Data"]).Select(x => x.Path));
        }
    }

    [Fact]
    public async Task BrowseAndPickStoredFilesAndSources()
    {
        // The file record is stored directly through the directory feature's repository: it is
        // created, filled, added and saved, and the context is disposed before any screen reads
        // the file.
        using (var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
        {
            var file = context.FileRepository.Create();
            file.Name = "report.pdf";
            file.MimeType = "application/pdf";
            file.Content = new byte[] { 1, 2, 3 };
            context.FileRepository.Add(file);
            context.FileRepository.Save();
        }
        await using var admin = await host.Connect();
        // The stored file appears in the file grid and in the file lookup, and the source lookup
        // includes Local.
        Assert.Contains("report.pdf", await GridValues(admin, "EngineFileGridVM"));
        Assert.Contains(await admin.Request("EngineFileLookupVM").ContinueWith(x => x.Result["Items"]), x => (string)x["Value"] == "report.pdf");
        Assert.Contains(await admin.Request("EngineSourceLookupVM").ContinueWith(x => x.Result["Items"]), x => (string)x["Value"] == "Local");
    }

    /// <summary>The grid's page request: the page, filters of each method, and the sort.</summary>
    [Fact]
    public async Task TheGridPagesFiltersAndSorts()
    {
        await using var admin = await host.Connect();
        // Four contacts with only a company name, each with a latitude from 10 to 40 for the range
        // filter below.
        foreach (var (name, latitude) in new[] { ("Grid Anna", 10m), ("Grid Bert", 20m), ("Grid Carl", 30m), ("Grid Dora", 40m) })
            await Add(admin, "EngineContactEditVM", Values(("CompanyName", name), ("Latitude", latitude)));
        // A row's Name shows the company name, since these contacts have no personal name.
        string[] Names(JArray rows) => rows.Select(x => (string)x["Name"]).ToArray();
        // Each page sorts on CompanyName in the given direction. Every filter list starts with a
        // Contains "grid" filter, which keeps other tests' contacts out.
        object Page(int start, int length, string dir, params object[] filter) =>
            new { start, length, draw = 1, columns = new[] { new { data = "CompanyName" } }, order = new[] { new { column = 0, dir } },
                filter = filter.Prepend(new { field = "CompanyName", term = "grid", method = "Contains" }) };

        // In ascending order, start 2 with length 2 skips Anna and Bert, leaving Carl and Dora.
        Assert.Equal(new[] { "Grid Carl", "Grid Dora" }, Names(await Grid(admin, "EngineContactGridVM", Page(2, 2, "asc"))));
        Assert.Equal(new[] { "Grid Dora", "Grid Carl", "Grid Bert", "Grid Anna" }, Names(await Grid(admin, "EngineContactGridVM", Page(0, 10, "desc"))));
        // Equals with a lower-case term still matches Grid Bert, so it also compares without
        // regard to case.
        Assert.Equal(new[] { "Grid Bert" }, Names(await Grid(admin, "EngineContactGridVM", Page(0, 10, "asc", new { field = "CompanyName", term = "grid bert", method = "Equals" }))));
        // Both bounds apply together: 15 ≤ latitude ≤ 30 keeps Bert at 20 and Carl at 30.
        Assert.Equal(new[] { "Grid Bert", "Grid Carl" }, Names(await Grid(admin, "EngineContactGridVM", Page(0, 10, "asc",
            new { field = "Latitude", term = "15", method = "GreaterThanOrEqual" }, new { field = "Latitude", term = "30", method = "LessThanOrEqual" }))));
    }
}
