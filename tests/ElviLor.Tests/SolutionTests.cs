using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static ElviLor.Tests.Screen;

namespace ElviLor.Tests;

/// <summary>Solutions: make one, link an existing object into it, open the item and unlink it.</summary>
[Collection("host")]
public class SolutionTests(HostFixture host)
{
    private const string Workspace = "EngineSolutionVM";

    private static JObject Node(JObject state, string text) =>
        ((JContainer)state["TreeVM"]["Data"]).Descendants().OfType<JObject>().SingleOrDefault(x => (string)x["text"] == text);

    [Fact]
    public async Task AddOpenAndUnlinkAnExistingObject()
    {
        await using var admin = await host.Connect();
        await admin.Request("EngineBlogMasterVM");
        await Add(admin, "EngineBlogMasterVM.EngineBlogEditVM", Values(("Name", "Release notes")));
        await Add(admin, "EngineSolutionEditVM", Values(("Name", "Website")));
        var rows = await Grid(admin, "EngineSolutionGridVM", new { start = 0, length = 10, draw = 1, filter = new[] { new { field = "Name", term = "Website", method = "Equals" } } });

        var state = await admin.Request(Workspace);
        await admin.Update(Workspace, Values(("SelectedGuid", (string)rows.Single()["Guid"])));
        Assert.Equal("Website", (string)Node(state, "Website")["text"]);
        await admin.Update(Workspace, Values(("ObjectToAddGuid", (string)state["ObjectListVM"]["Items"].Single(x => (string)x["Value"] == "Blog")["Key"])));
        var blog = (string)state["ExistingItemsListVM"]["Items"].Single(x => (string)x["Value"] == "Release notes")["Key"];
        var kind = state["MenuVM"]["Menu"]["MenuGroups"][0]["MenuItems"].Single(x => (string)x["Text"] == "Directory Object");
        await admin.Update(Workspace, Values(("SaveSolutionDetail", JsonConvert.SerializeObject(new
        {
            componentGuid = kind["ComponentGuid"],
            itemType = "File",
            Arguments = new { ENTITY_TYPE = "Blog", ENTITY_GUID = blog },
        }))));
        var item = (string)Node(state, "Release notes")["solutionItemGuid"];

        await admin.Update(Workspace, Values(("SelectedSolutionItemGuid", item)));
        var opened = JObject.Parse((string)state["SelectedSolutionItem"]);
        Assert.Equal("Release notes", (string)JObject.Parse((string)opened["data"])["Name"]);
        Assert.Contains(item, state["OpenSolutionItems"].Values<string>());

        await admin.Update(Workspace, Values(("UnlinkSolutionItem", item)));
        Assert.Null(Node(state, "Release notes"));
        await admin.Update(Workspace, Values(("ObjectToAddGuid", (string)state["ObjectListVM"]["Items"].Single(x => (string)x["Value"] == "Blog")["Key"])));
        Assert.Contains(state["ExistingItemsListVM"]["Items"], x => (string)x["Key"] == blog);
    }
}
