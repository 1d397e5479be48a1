/*
 * Exercises the solution workspace: a blog and a solution are added through their edit screens,
 * then the blog is linked into the solution. The tests then check the workspace tree and item
 * lists. LinkNewBlog does the shared setup in order: select the solution, choose the Blog object
 * type, save a solution detail. It returns the workspace state, which later updates keep changing,
 * with the new item's guid and the blog's key; Node and Blogs read that state.
 */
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

    /// <summary>
    /// Searches every object in the tree data for a node with matching text; null when absent, and
    /// an exception if two share it.
    /// </summary>
    private static JObject Node(JObject state, string text) =>
        ((JContainer)state["TreeVM"]["Data"]).Descendants().OfType<JObject>().SingleOrDefault(x => (string)x["text"] == text);

    /// <summary>Adds a blog and a solution, opens the solution and links the blog into it: the workspace state, the item and the blog.</summary>
    private static async Task<(JObject State, string Item, string Blog)> LinkNewBlog(VmClient admin, string blogName, string solutionName)
    {
        await admin.Request("EngineBlogMasterVM");
        await Add(admin, "EngineBlogMasterVM.EngineBlogEditVM", Values(("Name", blogName)));
        await Add(admin, "EngineSolutionEditVM", Values(("Name", solutionName)));
        var rows = await Grid(admin, "EngineSolutionGridVM", new { start = 0, length = 50, draw = 1 });

        var state = await admin.Request(Workspace);
        await admin.Update(Workspace, Values(("SelectedGuid", (string)rows.Single(x => (string)x["Name"] == solutionName)["Guid"])));
        Assert.NotNull(Node(state, solutionName));
        // Choosing the Blog object type fills ExistingItemsListVM with blogs keyed by guid, where
        // the new blog is read next.
        await admin.Update(Workspace, Values(("ObjectToAddGuid", (string)state["ObjectListVM"]["Items"].Single(x => (string)x["Value"] == "Blog")["Key"])));
        var blog = (string)state["ExistingItemsListVM"]["Items"].Single(x => (string)x["Value"] == blogName)["Key"];
        var kind = state["MenuVM"]["Menu"]["MenuGroups"][0]["MenuItems"].Single(x => (string)x["Text"] == "Directory Object");
        // The detail goes as a JSON string naming the Directory Object component of the first menu
        // group, a File item and the blog as entity arguments.
        await admin.Update(Workspace, Values(("SaveSolutionDetail", JsonConvert.SerializeObject(new
        {
            componentGuid = kind["ComponentGuid"],
            itemType = "File",
            Arguments = new { ENTITY_TYPE = "Blog", ENTITY_GUID = blog },
        }))));
        // The blog's tree node carries the solutionItemGuid by which the tests open, close, unlink
        // and delete the item.
        return (state, (string)Node(state, blogName)["solutionItemGuid"], blog);
    }

    private static async Task<JToken> Blogs(VmClient admin, JObject state)
    {
        // Choosing Blog again reloads the existing blogs, so the list reflects links and deletions
        // made since.
        await admin.Update(Workspace, Values(("ObjectToAddGuid", (string)state["ObjectListVM"]["Items"].Single(x => (string)x["Value"] == "Blog")["Key"])));
        return state["ExistingItemsListVM"]["Items"];
    }

    [Fact]
    public async Task AddOpenAndUnlinkAnExistingObject()
    {
        await using var admin = await host.Connect();
        var (state, item, blog) = await LinkNewBlog(admin, "Release notes", "Website");
        var saved = await admin.Update("EngineSolutionEditVM", Values(("Description", "The public site")));
        Assert.Contains("Description", saved["ChangeTrackerVM"]["DirtyProperties"].Values<string>());
        Assert.DoesNotContain("Name", saved["ChangeTrackerVM"]["DirtyProperties"].Values<string>());

        await admin.Update(Workspace, Values(("SelectedSolutionItemGuid", item)));
        await admin.Update(Workspace, Values(("SelectedSolutionItemGuid", item)));
        // SelectedSolutionItem is a JSON string whose data field is itself a JSON string holding
        // the linked blog.
        var opened = JObject.Parse((string)state["SelectedSolutionItem"]);
        Assert.Equal("Release notes", (string)JObject.Parse((string)opened["data"])["Name"]);
        Assert.Contains(item, state["OpenSolutionItems"].Values<string>());
        await admin.Update(Workspace, Values(("CloseSolutionItem", item)));
        Assert.DoesNotContain(item, state["OpenSolutionItems"].Values<string>());

        await admin.Update(Workspace, Values(("UnlinkSolutionItem", item)));
        Assert.Null(Node(state, "Release notes"));
        // Unlinking removes the tree node but keeps the blog, which is offered again for linking.
        Assert.Contains(await Blogs(admin, state), x => (string)x["Key"] == blog);
        await admin.Command(Workspace, "DeleteEntity");
        Assert.Equal("Solution removed successfully.", (string)state["NotificationMessage"]);
    }

    [Fact]
    public async Task DeletingAnItemDeletesTheObjectItLinks()
    {
        await using var admin = await host.Connect();
        var (state, item, blog) = await LinkNewBlog(admin, "Old announcements", "Intranet");

        await admin.Update(Workspace, Values(("DeleteSolutionItem", item)));
        Assert.Null(Node(state, "Old announcements"));
        // Deleting the item, unlike unlinking, takes the blog itself out of the existing items.
        Assert.DoesNotContain(await Blogs(admin, state), x => (string)x["Key"] == blog);
    }
}
