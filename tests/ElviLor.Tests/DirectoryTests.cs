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
        var edit = await Add(admin, "EngineContactEditVM", Values(("FirstName", "Ada"), ("LastName", "Lovelace"), ("EmailAddress", "ada@example.org")));
        await Add(admin, "EngineContactEditVM", Values(("FirstName", "Alan"), ("LastName", "Turing")));
        Assert.Contains(await admin.Request("EngineContactLookupVM").ContinueWith(x => x.Result["Items"]), x => ((string)x["Value"]).Contains("Turing"));

        await admin.Update("EngineContactEditVM", Values(("EmailAddress", "alan@example.org")));
        await admin.Command("EngineContactEditVM", "SaveEntity");
        Assert.Equal("Contact saved successfully.", (string)edit["NotificationMessage"]);

        var rows = await Grid(admin, "EngineContactGridVM", new { start = 0, length = 1, draw = 1, columns = new[] { new { data = "EmailAddress" } }, order = new[] { new { column = 0, dir = "desc" } } });
        Assert.Equal("Alan Turing", (string)rows.Single()["Name"]);
        rows = await Grid(admin, "EngineContactGridVM", new { start = 0, length = 10, draw = 2, filter = new[] { new { field = "LastName", term = "LOVE", method = "Contains" } } });
        Assert.Equal("Ada Lovelace", (string)rows.Single()["Name"]);

        await admin.Command("EngineContactEditVM", "DeleteEntity");
        Assert.Equal("Contact removed successfully.", (string)edit["NotificationMessage"]);
    }

    /// <summary>How many records a list or grid screen shows.</summary>
    private static async Task<int> Count(VmClient admin, string screen)
    {
        if (screen.Contains("Grid"))
            return (await Grid(admin, screen, new { start = 0, length = 100, draw = 1 })).Count;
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
        if (list.Contains('.'))
            await admin.Request(list.Split('.')[0]);
        var before = await Count(admin, list);
        var edit = await Add(admin, editor, Values());
        Assert.Equal(before + 1, await Count(admin, list));
        await admin.Command(editor, "DeleteEntity");
        Assert.Equal(removed, (string)edit["NotificationMessage"]);
        Assert.Equal(before, await Count(admin, list));
    }
}
