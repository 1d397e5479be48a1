/*
 * Drives the host's view models over the /vm hub through VmClient and the Screen helpers, and
 * checks or prepares rows in the directory database directly through a context from the manager's
 * directory feature. Every test in the "host" collection shares one host and its database, so what
 * one test adds stays for the others. KeyOf picks an item with Single, so a name added twice by
 * any test would make it throw; the tests give their records distinct names. Rows the screens
 * don't create (stored files, a blog, a link item) are written straight to the repositories, and
 * rows a test removes are put back in a finally.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using Newtonsoft.Json.Linq;
using Xunit;
using static ElviLor.Tests.Screen;

namespace ElviLor.Tests;

/// <summary>Blogs and posts, media collections, message channels and client accounts.</summary>
[Collection("host")]
public class ContentTests(HostFixture host)
{
    /// <summary>A stored file, as an upload leaves it.</summary>
    internal static string StoreFile(string name)
    {
        // Each call takes a fresh directory context, disposed on return; the Guid is read only
        // after Save, and its string form is what the media editor's FileGuids takes.
        using var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext();
        var file = context.FileRepository.Create();
        file.Name = name;
        file.MimeType = "image/png";
        file.Content = new byte[] { 137, 80, 78, 71 };
        context.FileRepository.Add(file);
        context.FileRepository.Save();
        return file.Guid.ToString();
    }

    [Fact]
    public async Task ManageBlogsAndPosts()
    {
        await using var admin = await host.Connect();
        const string blogs = "EngineBlogMasterVM", posts = "EnginePostMasterVM";
        await admin.Request(blogs);
        // Screen.Add fails the test here unless the save reports ChangeSuccess, and it returns the
        // editor's live state object.
        var blog = await Screen.Add(admin, blogs + ".EngineBlogEditVM", Values(("Name", "News")));
        // A new blog has its Guid at once, so it is not offered as its own parent.
        Assert.NotEqual(Guid.Empty.ToString(), (string)blog["Guid"]);
        Assert.DoesNotContain((await admin.Request(blogs + ".EngineBlogEditVM.EngineParentBlogLookupVM"))["Items"], x => (string)x["Value"] == "News");
        // ContinueWith takes the Items array from the list screen's state once the request has
        // completed.
        Assert.Contains(await admin.Request(blogs + ".EngineBlogListVM").ContinueWith(x => x.Result["Items"]), x => (string)x["Value"] == "News");

        await admin.Request(posts);
        const string post = posts + ".EnginePostEditVM";
        // The blog is given by its lookup key, found by the name "News" added above.
        var edit = await Screen.Add(admin, post, Values(("Name", "Launch"), ("Title", "We launched"), ("BlogGuid", await KeyOf(admin, "EngineBlogLookupVM", "News"))));
        var launch = await KeyOf(admin, "EnginePostLookupVM", "Launch");
        await Screen.Add(admin, post, Values(("Name", "Follow-up"), ("Title", "More news")));
        // Selecting Launch loads it into the editor, so the parent lookup is built for that post.
        await admin.Update(post, Values(("SelectedGuid", launch)));
        var parents = await admin.Request(post + ".EngineParentPostLookupVM");
        // Request returns the state object that later answers merge into, so after Refresh,
        // parents["Items"] read below is the refreshed list, not the one first sent.
        await admin.Update(post + ".EngineParentPostLookupVM", Values(("Refresh", true)));
        Assert.Contains(parents["Items"], x => (string)x["Value"] == "Follow-up");
        Assert.DoesNotContain(parents["Items"], x => (string)x["Value"] == "Launch");

        // The parent chosen is stored, and a post without one shows none.
        var followUp = await KeyOf(admin, "EnginePostLookupVM", "Follow-up");
        // The editor still holds Launch, so Follow-up becomes Launch's parent.
        await admin.Update(post, Values(("ParentPostGuid", followUp)));
        await admin.Command(post, "SaveEntity");
        // Each pair is a post and the parent it must show once reselected: Follow-up has none (the
        // empty Guid), Launch has Follow-up.
        foreach (var (guid, parent) in new[] { (followUp, Guid.Empty.ToString()), (launch, followUp) })
        {
            await admin.Update(post, Values(("SelectedGuid", guid)));
            Assert.Equal(parent, (string)edit["ParentPostGuid"]);
        }
    }

    /// <summary>With no post component and no source in the directory, a new post still opens and saves, without either.</summary>
    [Fact]
    public async Task APostStartsWithoutAComponentOrASource()
    {
        await using var admin = await host.Connect();
        const string post = "EnginePostMasterVM.EnginePostEditVM";
        List<Data.Directory.Entities.ISource> sources;
        Data.Directory.Entities.IComponent component;
        // Every source and the "Post" component are removed first, so the new post has neither to
        // default to.
        using (var context = Directory())
        {
            (sources, component) = (context.SourceRepository.ToList(), context.ComponentRepository.Single(x => x.Name == "Post"));
            sources.ForEach(context.SourceRepository.Remove);
            context.ComponentRepository.Remove(component);
            context.SaveChanges();
        }
        try
        {
            await admin.Request("EnginePostMasterVM");
            var edit = await Screen.Add(admin, post, Values(("Name", "Draft")));
            // Both keys are the empty GuidString, not null, when nothing exists to choose.
            Assert.Equal((GuidString.Empty.ToString(), GuidString.Empty.ToString()), ((string)edit["ComponentGuid"], (string)edit["SourceGuid"]));
            // The draft is deleted so it doesn't linger in the shared database.
            await admin.Command(post, "DeleteEntity");
        }
        finally
        {
            // Putting the removed rows back in a finally keeps them for the other tests even when
            // an assertion above fails.
            using var context = Directory();
            sources.ForEach(context.SourceRepository.Add);
            context.ComponentRepository.Add(component);
            context.SaveChanges();
        }
    }

    /// <summary>
    /// A new context on each call; callers dispose it.
    /// </summary>
    internal static IDirectoryDbContext Directory() => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext();

    /// <summary>As a user in Tokyo: a blog stored without a parent, a post without a blog, a post's publish date across saves
    /// (a time without a zone is the user's, stored in UTC).</summary>
    [Fact]
    public async Task BlogsAndPostsShowTheirOwnParentBlogAndPublishDate()
    {
        // The administrator's connection is closed right after adding the user; the rest of the
        // test runs as that user.
        await using (var admin = await host.Connect())
            await SecurityTests.AddUser(admin, "tokyo-editor", "User-Pass-1", "User");
        await using var user = await host.Connect("tokyo-editor", "User-Pass-1");
        await user.Request("UserAccountVM");
        // SaveInfoButton saves the account with the Tokyo zone, which the times below are read in.
        await user.Update("UserAccountVM", Values(("TimezoneGuid", await KeyOf(user, "EngineTimeZoneLookupVM", "(UTC+09:00) Osaka, Sapporo, Tokyo")), ("GenderType", "Female"), ("SaveInfoButton", true)));

        const string blog = "EngineBlogMasterVM.EngineBlogEditVM", post = "EnginePostMasterVM.EnginePostEditVM";
        await user.Request("EngineBlogMasterVM");
        string news;
        // This blog is written straight to the repository, so it is stored without any parent
        // blog.
        using (var context = Directory())
        {
            var created = context.BlogRepository.Create();
            created.Name = "Tokyo news";
            context.BlogRepository.Add(created);
            context.BlogRepository.Save();
            news = created.Guid.ToString();
        }
        // EffectiveFromDate has no zone, so it is read as Tokyo time: 10:00 at UTC+9 is stored as
        // 01:00 UTC, which the next assertion checks.
        var blogEdit = await Screen.Add(user, blog, Values(("Name", "Tokyo sports"), ("ParentBlogGuid", news), ("EffectiveFromDate", "2026-06-01T10:00:00")));
        using (var context = Directory())
            Assert.Equal(new DateTime(2026, 6, 1, 1, 0, 0), context.BlogRepository.Find(new GuidString((string)blogEdit["Guid"])).EffectiveFromDate);
        await user.Update(blog, Values(("SelectedGuid", news)));
        // The blog stored without a parent shows the empty GuidString as its parent.
        Assert.Equal(GuidString.Empty.ToString(), (string)blogEdit["ParentBlogGuid"]);

        await user.Request("EnginePostMasterVM");
        var edit = await Screen.Add(user, post, Values(("Name", "Tokyo launch"), ("BlogGuid", news)));
        // A new post's default PubishedDate is the current time in the user's zone: UtcNow plus 9
        // hours, minus it, must fall between zero and one minute.
        var published = (DateTime)edit["PubishedDate"];
        Assert.InRange(DateTime.UtcNow.AddHours(9) - published, TimeSpan.Zero, TimeSpan.FromMinutes(1));
        // A null BlogGuid saves the post without a blog.
        await Screen.Add(user, post, Values(("Name", "Tokyo aside"), ("BlogGuid", null), ("PubishedDate", "2026-06-01T10:00:00")));
        var aside = await KeyOf(user, "EnginePostLookupVM", "Tokyo aside");
        await user.Update(post, Values(("SelectedGuid", await KeyOf(user, "EnginePostLookupVM", "Tokyo launch"))));
        // Reloading the first post shows the same date, so selecting and loading don't shift it by
        // the zone again.
        Assert.Equal(published, (DateTime)edit["PubishedDate"]);
        // The date is set again after selecting Tokyo aside, since selecting replaces the editor's
        // values with the stored ones.
        await user.Update(post, Values(("SelectedGuid", aside), ("PubishedDate", "2026-06-01T10:00:00")));
        await user.Command(post, "SaveEntity");
        // The saved date is shown in Tokyo time as entered, while the store holds 01:00 UTC,
        // checked below.
        Assert.Equal(new DateTime(2026, 6, 1, 10, 0, 0), (DateTime)edit["PubishedDate"]);
        using (var context = Directory())
        {
            Assert.Null(context.PostRepository.Find(new GuidString(aside)).BlogGuid);
            Assert.Equal(new DateTime(2026, 6, 1, 1, 0, 0), context.PostRepository.Find(new GuidString(aside)).PubishedDate);
        }
        // Tokyo aside is still selected, so it is the post deleted.
        await user.Command(post, "DeleteEntity");
        Assert.Equal("Post removed successfully.", (string)edit["NotificationMessage"]);
    }

    [Fact]
    public async Task CurateAMediaCollection()
    {
        await using var admin = await host.Connect();
        const string collection = "EngineMediaCollectionEditVM", editor = collection + ".EngineMediaCollectionEditorVM";
        await Screen.Add(admin, collection, Values(("Name", "Holiday"), ("Caption", "Summer by the sea")));
        // The grid is sorted by Caption, and the caption given on add appears in it.
        Assert.Contains("Summer by the sea", await GridValues(admin, "EngineMediaCollectionGridVM", "Caption"));
        var holiday = await KeyOf(admin, "EngineMediaCollectionLookupVM", "Holiday");
        await admin.Update(collection, Values(("SelectedGuid", holiday)));
        // items is the editor's live state, and the assertions below read it after each later
        // update.
        var items = await admin.Request(editor);
        await admin.Update(editor, Values(("FileGuids", new[] { StoreFile("beach.png"), StoreFile("hills.png") })));
        await admin.Update(collection, Values(("SaveItems", true)));
        // Saving a second time adds nothing: FileGuids is empty after the first save, and only the
        // two files are listed.
        await admin.Update(collection, Values(("SaveItems", true)));
        await admin.Request(editor);
        Assert.True((bool)items["HasItems"]);
        Assert.Empty(items["FileGuids"]);
        Assert.Equal(new[] { "beach.png", "hills.png" }, items["Items"].Select(x => (string)x["Name"]).OrderBy(x => x));
        Assert.All(items["Items"], x => Assert.Equal(holiday, (string)x["MediaCollectionGUID"]));

        var beach = (string)items["Items"].Single(x => (string)x["Name"] == "beach.png")["Guid"];
        // Selecting beach and setting SelectedItem fields edits that item in the editor before it
        // is saved.
        await admin.Update(editor, Values(("SelectedGuid", beach), ("SelectedItem.Caption", "On the beach"), ("SelectedItem.Sequence", 2)));
        // The collection's own state carries the editor under "Editor", and there only beach is
        // marked selected.
        Assert.Equal(new[] { beach }, admin[collection]["Editor"]["Items"].Where(x => (bool)x["IsSelected"]).Select(x => (string)x["Guid"]));
        await admin.Update(collection, Values(("SaveItem", true)));
        Assert.Equal("On the beach", (string)items["Items"].Single(x => (string)x["Guid"] == beach)["Caption"]);

        // DeleteItem removes the selected item, beach, so only hills.png remains after the
        // refresh.
        await admin.Update(collection, Values(("DeleteItem", true), ("Refresh", true)));
        await admin.Request(editor);
        Assert.Equal(new[] { "hills.png" }, items["Items"].Select(x => (string)x["Name"]));
        // An item without a file, such as a link, is listed too.
        using (var context = Directory())
        {
            var link = context.MediaCollectionItemRepository.Create();
            (link.Name, link.ItemType, link.MediaCollectionGuid, link.Url) = ("Sea webcam", Data.Directory.Enums.MediaCollectionItemType.Link, new GuidString(holiday), "https://example.org/sea");
            context.MediaCollectionItemRepository.Add(link);
            context.MediaCollectionItemRepository.Save();
        }
        await admin.Update(collection, Values(("Refresh", true)));
        await admin.Request(editor);
        Assert.Equal(new[] { "hills.png", "Sea webcam" }, items["Items"].Select(x => (string)x["Name"]).OrderBy(x => x));
        // Purge removes every item, the link included.
        await admin.Update(collection, Values(("Purge", true), ("Refresh", true)));
        await admin.Request(editor);
        Assert.Empty(items["Items"]);
    }

    [Fact]
    public async Task PostToAMessageChannel()
    {
        await using var admin = await host.Connect();
        const string channel = "EngineMessageChannelEditVM", editor = channel + ".EngineMessageChannelEditorVM";
        await Screen.Add(admin, channel, Values(("Name", "Operations")));
        await admin.Update(channel, Values(("SelectedGuid", await KeyOf(admin, "EngineMessageChannelLookupVM", "Operations"))));
        var messages = await admin.Request(editor);
        foreach (var text in new[] { "Backup done", "Disk at 80%" })
            await admin.Update(editor, Values(("Message", text), ("SendMessage", true)));
        // Messages are listed newest first.
        Assert.Equal(new[] { "Disk at 80%", "Backup done" }, messages["Items"].Select(x => (string)x["Body"]));

        // Item 0 is the newest message, "Disk at 80%", so only "Backup done" remains.
        await admin.Update(editor, Values(("DeleteMessage", (string)messages["Items"][0]["Guid"])));
        Assert.Equal(new[] { "Backup done" }, messages["Items"].Select(x => (string)x["Body"]));
        await admin.Update(editor, Values(("PurgeChannel", true), ("Refresh", true)));
        Assert.Empty(messages["Items"]);
    }

    [Fact]
    public async Task ManageClientAccountsWithTheirPictures()
    {
        await using var admin = await host.Connect();
        const string editor = "EngineClientAccountEditVM";
        // The grid must hold at least one account, or First throws; its first row is the account
        // edited.
        var rows = await Grid(admin, "EngineClientAccountGridVM", new { start = 0, length = 50, draw = 1 });
        var account = (string)rows.First()["Guid"];
        var edit = await admin.Request(editor);
        await admin.Update(editor, Values(("SelectedGuid", account)));
        // SaveEntity given with the new first name makes the same update save it.
        await admin.Update(editor, Values(("FirstName", "Ada"), ("SaveEntity", null)));
        Assert.True((bool)edit["ChangeSuccess"], (string)edit["NotificationMessage"]);

        // Counts the stored files named "Profile Picture", to see how many a picture save adds.
        async Task<JArray> Pictures() => await Grid(admin, "EngineFileGridVM", new { start = 0, length = 50, draw = 1, filter = new[] { new { field = "Name", term = "Profile Picture", method = "Equals" } } });
        var before = (await Pictures()).Count;
        // A data URL is taken as the profile picture, with its MIME type.
        await admin.Update(editor, Values(("SaveProfileImage", "data:image/png;base64,iVBORw0KGgo=")));
        Assert.Equal("User profile image successfully updated.", (string)edit["NotificationMessage"]);
        await admin.Update(editor, Values(("SaveProfileImage", "data:image/jpeg;base64,/9j/4AA=")));
        var pictures = await Pictures();
        // Two picture saves add at most one file, and the account's picture file now holds the
        // second, JPEG one.
        Assert.InRange(pictures.Count - before, 0, 1);
        Assert.Equal("image/jpeg", (string)pictures.Single(x => (string)x["Guid"] == (string)edit["UserProfileImageFileGuid"])["MimeType"]);
        // A value that isn't a data URL is refused: ChangeSuccess is false with the message below.
        await admin.Update(editor, Values(("SaveCoverImage", "a picture, but not a data URL")));
        Assert.False((bool)edit["ChangeSuccess"]);
        Assert.Equal("Cover image has not been set!", (string)edit["NotificationMessage"]);

        // Selecting the account again reloads it from the store, so the name and picture below are
        // the saved ones.
        await admin.Update(editor, Values(("SelectedGuid", account)));
        Assert.Equal("Ada", (string)edit["FirstName"]);
        Assert.NotEqual(Guid.Empty.ToString(), (string)edit["UserProfileImageFileGuid"]);
    }
}
