/*
 * Signs in fresh users through the test host and works their personal screens: it requests view
 * models, sends value updates and commands, and reads back state. It also reaches a SignalR
 * notifications hub over the test server's WebSockets. SignIn creates each user through the
 * administrator's user editor with one shared password, which InTimeZone and Notifications also
 * rely on. InTimeZone sets the account's time zone from a separate connection, after which
 * calendar, task and message dates show in that zone. Said and WaitFor cover screens that fill in
 * the background.
 */
using ElviLor.Notification;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElviLor.Tests;

/// <summary>The signed-in user's own screens: calendar, messages, notes, tasks, account and links.</summary>
[Collection("host")]
public class UserTests(HostFixture host)
{
    /// <summary>A new user, signed in.</summary>
    private async Task<VmClient> SignIn(string userName)
    {
        // The administrator connection is disposed as soon as the user exists; only the new user's
        // connection is returned.
        await using (var admin = await host.Connect())
            await SecurityTests.AddUser(admin, userName, "User-Pass-1", "User");
        return await host.Connect(userName, "User-Pass-1");
    }

    /// <summary>Puts the user's client account in Tokyo (UTC+9, no daylight saving), or the zone named, through the account screen.</summary>
    private async Task InTimeZone(string userName, string zone = "Tokyo")
    {
        await using var user = await host.Connect(userName, "User-Pass-1");
        // The zone is matched by substring of the lookup's display text; Single throws unless
        // exactly one entry matches.
        var key = (string)(await user.Request("EngineTimeZoneLookupVM"))["Items"].Single(x => ((string)x["Value"]).Contains(zone))["Key"];
        await user.Request("UserAccountVM");
        // TimezoneListVM fills in the background, so the screen is waited on before the choice is
        // saved.
        await user.WaitFor("UserAccountVM", x => x["TimezoneListVM"] is JObject);
        await user.Update("UserAccountVM", Screen.Values(("TimezoneGuid", key), ("SaveInfoButton", true)));
    }

    /// <summary>Waits for the screen's notification, then checks it.</summary>
    private static async Task Said(VmClient user, string vmId, string message) =>
        Assert.Equal(message, (string)(await user.WaitFor(vmId, x => (string)x["NotificationMessage"] == message))["NotificationMessage"]);

    private const string Calendar = "EngineCalendarMasterVM.EngineCalendarVM";
    private const string Event = "EngineCalendarMasterVM.EngineCalendarEventVM";

    [Fact]
    public async Task MyCalendarInMyTimeZone()
    {
        await using var user = await SignIn("calendar-user");
        await InTimeZone("calendar-user");
        await user.Request("EngineCalendarMasterVM");
        await user.Request(Calendar);
        // A newly opened event form has no start date.
        Assert.Equal(JTokenType.Null, (await user.Request(Event))["StartDate"].Type);

        // AddEvent ends the event an hour from now; a start after that is refused, and nothing is stored.
        await user.Update(Event, Screen.Values(("AddEvent", true)));
        // The refusal surfaces as a HubException on the update itself, carrying the server's
        // message.
        var refused = await Assert.ThrowsAsync<HubException>(() => user.Update(Event, Screen.Values(("Name", "Refused"), ("StartDate", "2031-01-01T00:00:00Z"), ("SaveEvent", true))));
        Assert.Contains("cannot end before it starts", refused.Message);
        Assert.Empty((JArray)(await user.Request(Calendar))["CalendarEvents"]);

        // The form takes UTC and shows the user's time; the calendar shows the user's time.
        await user.Update(Event, Screen.Values(("AddEvent", true)));
        // Tokyo is UTC+9, so 01:00 and 02:00 UTC on 1 March become 10:00 and 11:00 local, as the
        // calendar then lists.
        await user.Update(Event, Screen.Values(("Name", "Flight"), ("StartDate", "2030-03-01T01:00:00Z"), ("EndDate", "2030-03-01T02:00:00Z"), ("EventRepeatValue", "Week"), ("SaveEvent", true)));
        var flight = Assert.Single((JArray)(await user.Request(Calendar))["CalendarEvents"]);
        Assert.Equal(new DateTime(2030, 3, 1, 10, 0, 0), (DateTime)flight["start"]);
        Assert.Equal(new DateTime(2030, 3, 1, 11, 0, 0), (DateTime)flight["end"]);
        // Sent back as shown, without a zone: the user's time, kept.
        await user.Update(Event, Screen.Values(("Notes", "aisle"), ("StartDate", "2030-03-01T10:00:00"), ("EndDate", "2030-03-01T11:00:00"), ("SaveEvent", true)));
        // Had the zone-less times been read as UTC again, the start would have moved to 19:00; it
        // stays at 10:00.
        Assert.Equal(new DateTime(2030, 3, 1, 10, 0, 0), (DateTime)Assert.Single((JArray)(await user.Request(Calendar))["CalendarEvents"])["start"]);

        // Moved by dragging: the calendar sends the event back in the user's time, or with a zone.
        var id = (string)flight["id"];
        // The zoned start, 01:00 UTC on 2 March, becomes 10:00 Tokyo time, while the zone-less end
        // keeps 12:00; doubled braces escape the JSON braces in the interpolated string.
        await user.Update(Calendar, Screen.Values(("UpdateEventAsString", $"{{\"id\":\"{id}\",\"title\":\"Flight\",\"start\":\"2030-03-02T01:00:00Z\",\"end\":\"2030-03-02T12:00:00\"}}")));
        // A second connection reads the event back through a new session, opening master, calendar
        // and form in order before selecting it.
        await using (var again = await host.Connect("calendar-user", "User-Pass-1"))
        {
            await again.Request("EngineCalendarMasterVM");
            await again.Request(Calendar);
            await again.Request(Event);
            await again.Update(Calendar, Screen.Values(("SelectedEventGuid", id)));
            var stored = await again.Request(Event);
            Assert.Equal((new DateTime(2030, 3, 2, 10, 0, 0), new DateTime(2030, 3, 2, 12, 0, 0)), ((DateTime)stored["StartDate"], (DateTime)stored["EndDate"]));
            // The drag sent only id, title and times, yet the notes and weekly repeat stay as
            // saved.
            Assert.Equal(("aisle", "Week"), ((string)stored["Notes"], (string)stored["EventRepeatValue"]));
        }

        await user.Update(Calendar, Screen.Values(("SelectedEventGuid", id)));
        // DeleteEvent takes the selected event's guid; the returned calendar state lists no
        // events.
        var calendar = await user.Update(Calendar, Screen.Values(("DeleteEvent", id)));
        Assert.Empty((JArray)calendar["CalendarEvents"]);
    }

    /// <summary>All-day events made by the form and by dragging, in Tokyo and in US Pacific time: listed and shown on their own dates, kept when saved unchanged.</summary>
    [Fact]
    public async Task AllDayEventsOnTheirOwnDates()
    {
        // Tokyo is ahead of UTC and US Pacific behind it, so a date shift either way would show;
        // each zone gets its own user.
        foreach (var zone in new[] { "Tokyo", "Pacific" })
        {
            await using var user = await SignIn("allday-" + zone);
            await InTimeZone("allday-" + zone, zone);
            await user.Request("EngineCalendarMasterVM");
            await user.Request(Calendar);
            await user.Request(Event);
            // Form is saved all-day at once; Drag starts as a timed event from midnight to
            // midnight and becomes all-day through the date-only calendar update below.
            foreach (var (name, allDay) in new[] { ("Form", true), ("Drag", false) })
            {
                await user.Update(Event, Screen.Values(("AddEvent", true)));
                await user.Update(Event, Screen.Values(("Name", name), ("StartDate", "2030-08-10T00:00:00"), ("EndDate", "2030-08-12T00:00:00"), ("AllDayFlag", allDay), ("SaveEvent", true)));
            }
            var id = (string)(await user.Request(Calendar))["CalendarEvents"].Single(x => (string)x["title"] == "Drag")["id"];
            await user.Update(Calendar, Screen.Values(("UpdateEventAsString", $"{{\"id\":\"{id}\",\"title\":\"Drag\",\"start\":\"2030-08-10\",\"end\":\"2030-08-12\",\"allDay\":true}}")));
            var days = (new DateTime(2030, 8, 10), new DateTime(2030, 8, 12));
            foreach (var listed in (await user.Request(Calendar))["CalendarEvents"].ToArray())
            {
                // Each event must run 10 to 12 August both in the calendar and in its form, and
                // saving it unchanged must keep those dates.
                Assert.Equal(days, ((DateTime)listed["start"], (DateTime)listed["end"]));
                await user.Update(Calendar, Screen.Values(("SelectedEventGuid", (string)listed["id"])));
                var form = await user.Request(Event);
                Assert.Equal(days, ((DateTime)form["StartDate"], (DateTime)form["EndDate"]));
                // Saved as shown, without a zone.
                await user.Update(Event, Screen.Values(("StartDate", "2030-08-10T00:00:00"), ("EndDate", "2030-08-12T00:00:00"), ("SaveEvent", true)));
            }
            // A final read confirms that no save in the loop moved an event by the zone offset,
            // such as nine hours in Tokyo.
            Assert.All((JArray)(await user.Request(Calendar))["CalendarEvents"], x => Assert.Equal(days, ((DateTime)x["start"], (DateTime)x["end"])));
        }
    }

    [Fact]
    public async Task AChannelMessageWhoseFileWasRemoved()
    {
        await using var admin = await host.Connect();
        const string channel = "EngineMessageChannelEditVM", editor = channel + ".EngineMessageChannelEditorVM";
        await Screen.Add(admin, channel, Screen.Values(("Name", "Shared files")));
        // The channel is selected by its lookup key before its editor is opened.
        await admin.Update(channel, Screen.Values(("SelectedGuid", await Screen.KeyOf(admin, "EngineMessageChannelLookupVM", "Shared files"))));
        var messages = await admin.Request(editor);
        var file = ContentTests.StoreFile("shared.png");
        // Both messages attach the same stored file guid.
        foreach (var text in new[] { "First", "Again" })
            await admin.Update(editor, Screen.Values(("Message", text), ("AttachmentFileGuids", new[] { file }), ("SendMessage", true)));
        // After the message at index 0 is deleted and the list refreshed, the one left must list
        // no files and report HasFiles false, though its own send attached the file.
        await admin.Update(editor, Screen.Values(("DeleteMessage", (string)messages["Items"][0]["Guid"]), ("Refresh", true)));
        Assert.Empty(Assert.Single(messages["Items"])["Files"]);
        Assert.False((bool)messages["Items"][0]["HasFiles"]);
    }

    private const string NoteList = "EngineUserNoteMasterVM.EngineUserNoteListVM";
    private const string Note = "EngineUserNoteMasterVM.EngineUserNoteEditVM";

    /// <summary>
    /// Refreshes the note list and returns the note names it shows.
    /// </summary>
    private static async Task<string[]> Notes(VmClient user)
    {
        var list = await user.Update(NoteList, Screen.Values(("Refresh", true)));
        return list["Items"].Select(x => (string)x["Value"]).ToArray();
    }

    [Fact]
    public async Task MyNotesWithAttachments()
    {
        await using var user = await SignIn("notes-user");
        await user.Request("EngineUserNoteMasterVM");
        await user.Request(NoteList);
        await user.Request(Note);
        await user.Update(NoteList, Screen.Values(("AddNote", true)));
        var note = await user.Update(Note, Screen.Values(("Name", "Groceries"), ("Body", "milk"), ("SaveNote", true)));
        Assert.Equal("Note saved successfully.", (string)note["NotificationMessage"]);
        Assert.Equal(new[] { "Groceries" }, await Notes(user));

        await using var other = await SignIn("notes-other");
        await other.Request("EngineUserNoteMasterVM");
        await other.Request(NoteList);
        // Another user's list is empty, so notes are seen only by the user who wrote them.
        Assert.Empty(await Notes(other));

        // DeleteNote removes the note currently in the editor.
        await user.Update(Note, Screen.Values(("DeleteNote", true)));
        Assert.Empty(await Notes(user));
    }

    private const string TaskLists = "EngineUserTasksMasterVM.EngineTaskListVM";
    private const string TaskList = "EngineUserTasksMasterVM.EngineTaskListEntityVM";
    private const string Tasks = "EngineUserTasksMasterVM.EngineTaskListMasterVM";

    /// <summary>
    /// Opens the task master, list, list editor and task panel in order, then adds and saves a list
    /// with the given name; any notification stays on the list editor state.
    /// </summary>
    private static async Task AddTaskList(VmClient user, string name)
    {
        await user.Request("EngineUserTasksMasterVM");
        await user.Request(TaskLists);
        await user.Request(TaskList);
        await user.Request(Tasks);
        await user.Command(TaskLists, "AddTaskList");
        await user.Update(TaskList, Screen.Values(("Name", name)));
        await user.Command(TaskList, "SaveEntity");
    }

    [Fact]
    public async Task MyTaskListsAndTasks()
    {
        await using var other = await SignIn("tasks-other");
        // The other user also owns a Chores list, yet this user's own Chores is accepted and only
        // this user's list is shown. A second Chores for the same user is refused.
        await AddTaskList(other, "Chores");
        await using var user = await SignIn("tasks-user");
        await InTimeZone("tasks-user");
        await AddTaskList(user, "Chores");
        var lists = await user.Update(TaskLists, Screen.Values(("Refresh", true)));
        var listGuid = (string)Assert.Single(lists["Items"])["Key"];
        await user.Command(TaskLists, "AddTaskList");
        await user.Update(TaskList, Screen.Values(("Name", "Chores")));
        await user.Command(TaskList, "SaveEntity");
        Assert.Equal("Task List 'Chores' already exists.", (string)user[TaskList]["NotificationMessage"]);

        // Dates are given in the user's time or with a zone, and shown in the user's time: 20:00 in Tokyo and 10:00 UTC are both 1 May.
        await user.Update(TaskLists, Screen.Values(("Key", listGuid)));
        await user.Update(Tasks, Screen.Values(("NewTask", true)));
        // Task fields go through the SelectedTask path; 10:00 UTC is 19:00 in Tokyo, still 1 May,
        // so both dates show as 01/05/30.
        var tasks = await user.Update(Tasks, Screen.Values(("SelectedTask.Name", "Sweep"), ("SelectedTask.DueDate", "2030-05-01T20:00:00"),
            ("SelectedTask.CompletedFlag", true), ("SelectedTask.CompletedDate", "2030-05-01T10:00:00Z"), ("SelectedTask.UpdateTask", true)));
        var task = Assert.Single(tasks["Items"]);
        Assert.Equal(("Sweep", "01/05/30", "01/05/30"), ((string)task["Name"], (string)task["DueDateString"], (string)task["CompletedDateString"]));

        await user.Update(Tasks, Screen.Values(("SelectedTaskGuid", (string)task["Guid"])));
        // OpenTask clears the completed flag and CompleteTask sets it again, each read back by a
        // fresh request.
        await user.Update(Tasks, Screen.Values(("SelectedTask.OpenTask", true)));
        Assert.False((bool)(await user.Request(Tasks))["Items"][0]["CompletedFlag"]);
        await user.Update(Tasks, Screen.Values(("SelectedTask.CompleteTask", true)));
        Assert.True((bool)(await user.Request(Tasks))["Items"][0]["CompletedFlag"]);

        // The task panel loads one task after another; one without dates has none.
        await user.Update(Tasks, Screen.Values(("NewTask", true)));
        tasks = await user.Update(Tasks, Screen.Values(("SelectedTask.Name", "Mop"), ("SelectedTask.UpdateTask", true)));
        var mop = (string)tasks["Items"].Single(x => (string)x["Name"] == "Mop")["Guid"];
        const string item = "EngineUserTasksMasterVM.EngineTaskListItemEntityVM";
        // The item panel loads the dated task, then the undated one and saves it; the saved task
        // must have no due date carried over.
        await user.Request(item);
        await user.Update(item, Screen.Values(("Guid", (string)task["Guid"])));
        await user.Update(item, Screen.Values(("Guid", mop), ("UpdateTask", true)));
        Assert.Null((string)(await user.Request(Tasks))["Items"].Single(x => (string)x["Name"] == "Mop")["DueDateString"]);

        // The other user's list is deleted through that user's still-open list editor, leaving
        // that user with no lists.
        await other.Command(TaskList, "DeleteEntity");
        Assert.Equal("Task List deleted successfully.", (string)other[TaskList]["NotificationMessage"]);
        Assert.Empty((await other.Request(TaskLists))["Items"]);

        // Deleting the dated task leaves only the undated one.
        tasks = await user.Update(Tasks, Screen.Values(("DeleteTask", (string)task["Guid"])));
        Assert.Single(tasks["Items"]);
    }

    private const string Links = "UserProfileMasterVM.UserProfileLinksVM";

    [Fact]
    public async Task MyLinks()
    {
        await using var user = await SignIn("links-user");
        await user.Request("UserProfileMasterVM");
        await user.Request(Links);
        // A link without a caption is listed with its address as title; the second link carries
        // the caption Bee.
        await user.Update(Links, Screen.Values(("LinkText", "https://example.org/a"), ("AddItem", "add")));
        var links = await user.Update(Links, Screen.Values(("LinkText", "https://example.org/b"), ("CaptionText", "Bee"), ("AddItem", "add")));
        Assert.Equal(new[] { "Bee", "https://example.org/a" }, links["Items"].Select(x => (string)x["Title"]).OrderBy(x => x));
        // Searching narrows the items to the one link whose text contains the term.
        links = await user.Update(Links, Screen.Values(("SearchText", "/b")));
        var link = Assert.Single(links["Items"]);
        // The search is cleared in the same update as the delete, so the other link is listed
        // again.
        links = await user.Update(Links, Screen.Values(("SearchText", ""), ("DeleteItem", (string)link["Guid"])));
        Assert.Single(links["Items"]);
    }

    [Fact]
    public async Task MyAccount()
    {
        await using var user = await SignIn("account-user");
        ContentTests.StoreFile("someone-else.png");
        await user.Request("UserAccountVM");
        // The screen's lookups fill in the background, so the answers are waited for.
        await user.Update("UserAccountVM", Screen.Values(("FirstName", "Ada"), ("SaveInfoButton", true)));
        await Said(user, "UserAccountVM", "User profile updated successfully.");
        // The profile image goes as a PNG data URL in one value.
        await user.Update("UserAccountVM", Screen.Values(("SaveProfileImage", "data:image/png;base64,iVBORw0KGgo=")));
        await Said(user, "UserAccountVM", "User profile image successfully updated.");

        // A wrong current password is refused with a HubException and the new password is not
        // applied.
        await Assert.ThrowsAsync<HubException>(() => user.Update("UserAccountVM", Screen.Values(("CurrentPassword", "wrong"), ("NewPassword", "User-Pass-2"), ("ReTypePassword", "User-Pass-2"), ("ChangePasswordButton", true))));
        // Only the current password is sent now; the new and retyped values from the refused
        // attempt stay on the screen and are applied.
        await user.Update("UserAccountVM", Screen.Values(("CurrentPassword", "User-Pass-1"), ("ChangePasswordButton", true)));
        await Said(user, "UserAccountVM", "User password updated successfully.");
        // Signing in with the new password shows the first name saved earlier.
        await using var again = await host.Connect("account-user", "User-Pass-2");
        Assert.Equal("Ada", (string)(await again.Request("UserAccountVM"))["FirstName"]);
    }

    [Fact]
    public async Task MyAccountMarksMyStoredChoices()
    {
        // Each stored field is paired with the list that offers its choices.
        var lists = new[] { ("CountryGuid", "CountryListVM"), ("CurrencyGuid", "CurrencyListVM"), ("CultureGuid", "CultureListVM"), ("TimezoneGuid", "TimezoneListVM"), ("GenderType", "GenderListVM") };
        await using (var user = await SignIn("choices-user"))
        {
            var picks = Screen.Values(("CountryGuid", await Screen.KeyOf(user, "EngineCountryLookupVM", "Japan (JP)")),
                ("CurrencyGuid", await Screen.KeyOf(user, "EngineCurrencyLookupVM", "Brazilian Real (BRL)")),
                ("CultureGuid", await Screen.KeyOf(user, "EngineCultureLookupVM", "English (Australia)")),
                ("TimezoneGuid", await Screen.KeyOf(user, "EngineTimeZoneLookupVM", "(UTC+09:00) Osaka, Sapporo, Tokyo")),
                ("GenderType", "Male"), ("SaveInfoButton", true));
            await user.Request("UserAccountVM");
            // The save waits until all five lists exist, since they fill in the background.
            await user.WaitFor("UserAccountVM", x => lists.All(l => x[l.Item2] is JObject));
            await user.Update("UserAccountVM", picks);
            await Said(user, "UserAccountVM", "User profile updated successfully.");
        }
        await using var again = await host.Connect("choices-user", "User-Pass-1");
        await again.Request("UserAccountVM");
        // After signing in again, the test waits until every list marks an item, then checks that
        // item's key against the stored field.
        var state = await again.WaitFor("UserAccountVM", x => lists.All(l => x[l.Item2] is JObject list && list["Items"].Any(i => (bool)i["IsSelected"])));
        foreach (var (field, list) in lists)
            Assert.Equal((string)state[field], (string)state[list]["Items"].Single(i => (bool)i["IsSelected"])["Key"]);
    }

    private const string Body = "EngineMessagesMasterVM.EngineMessagesBodyVM";
    private const string Sidebar = "EngineMessagesMasterVM.EngineMessagesSidebarVM";

    /// <summary>The user's connection to /notifications, not started yet.</summary>
    private HubConnection Notifications(string userName) => new HubConnectionBuilder().WithUrl(new Uri(host.Server.BaseAddress, "notifications"), o =>
    {
        o.Transports = HttpTransportType.WebSockets;
        o.SkipNegotiation = true;
        o.WebSocketFactory = (context, cancel) =>
        {
            var client = host.Server.CreateWebSocketClient();
            client.ConfigureRequest = r => r.Headers["Authorization"] = "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(userName + ":User-Pass-1"));
            return new ValueTask<System.Net.WebSockets.WebSocket>(client.ConnectAsync(context.Uri, cancel));
        };
    }).Build();

    /// <summary>
    /// Finds a recipient's key among the users the body offers; First throws if the name is not
    /// offered.
    /// </summary>
    private static string UserKey(JObject body, string userName) => (string)body["MessagableUsers"].First(x => (string)x["Value"] == userName)["Key"];

    [Fact]
    public async Task MyMessages()
    {
        await using var other = await SignIn("messages-other");
        await using var notifications = Notifications("messages-other");
        // TrySetResult keeps the first notification; the second message's notification is ignored
        // instead of throwing.
        var notified = new TaskCompletionSource<UserNotificationModel>();
        notifications.On<UserNotificationModel>("Notify", n => notified.TrySetResult(n));
        await notifications.StartAsync();
        await using var user = await SignIn("messages-user");
        await user.Request("EngineMessagesMasterVM");
        await user.Request(Sidebar);
        var to = UserKey(await user.Request(Body), "messages-other");
        var file = ContentTests.StoreFile("memo.png");
        foreach (var subject in new[] { "Hello", "Again" })
        {
            await user.Update(Sidebar, Screen.Values(("Compose", true)));
            Assert.Equal("Compose", (string)user[Body]["HeaderText"]);
            await user.Update(Body, Screen.Values(("SelectedMessage.Subject", subject), ("SelectedMessage.Body", "Hi there"), ("SelectedMessage.ToUserGuids", new[] { to }),
                ("SelectedMessage.MessageAttachmentGuids", new[] { file }), ("SendMessage", true)));
        }
        // Waits at most ten seconds; the notification is for the first message, Hello.
        var notification = await notified.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(("Hello", "From messages-user"), (notification.Title, notification.Message));
        // The sender's own copies are read.
        Assert.Equal(0, (int)user[Sidebar]["Menu"].Single(x => (string)x["Text"] == "Sent")["UnreadCount"]);

        await other.Request("EngineMessagesMasterVM");
        var sidebar = await other.Request(Sidebar);
        var body = await other.Request(Body);
        await other.Update(Sidebar, Screen.Values(("SelectedBoxGuid", (string)sidebar["Menu"][0]["Guid"])));
        // The first menu entry is the folder of received messages, where both arrive unread.
        Assert.Equal(2, (int)sidebar["Menu"][0]["UnreadCount"]);
        // Read, unread, read again: starting from 2, the unread count goes 0, 2, 0.
        foreach (var (command, unread) in new[] { ("MarkAsRead", 0), ("MarkAsUnRead", 2), ("MarkAsRead", 0) })
        {
            await other.Update(Body, Screen.Values((command, true)));
            Assert.Equal(unread, (int)sidebar["Menu"][0]["UnreadCount"]);
        }

        // Forwarded with its attachment.
        await other.Update(Body, Screen.Values(("SelectedMessageGuid", (string)body["Messages"].Single(x => (string)x["Subject"] == "Hello")["Guid"])));
        await other.Update(Body, Screen.Values(("Forward", true)));
        // The forward is sent back to the first user, whose copy must still carry the attachment
        // by name.
        await other.Update(Body, Screen.Values(("SelectedMessage.ToUserGuids", new[] { UserKey(body, "messages-user") }), ("SendMessage", true)));
        await user.Update(Sidebar, Screen.Values(("SelectedBoxGuid", (string)sidebar["Menu"][0]["Guid"])));
        var forwarded = (await user.Request(Body))["Messages"].Single(x => (string)x["Subject"] == "Fwd: Hello");
        await user.Update(Body, Screen.Values(("SelectedMessageGuid", (string)forwarded["Guid"])));
        Assert.Equal("memo.png", (string)Assert.Single(user[Body]["SelectedMessage"]["MessageAttachments"])["Name"]);

        // Another folder opens on its first page.
        await other.Update(Body, Screen.Values(("PageLength", 1), ("NextPage", true)));
        Assert.Equal(1, (int)body["Page"]);
        // Menu entry 1 is Sent, where only the forward was sent by this user.
        await other.Update(Sidebar, Screen.Values(("SelectedBoxGuid", (string)sidebar["Menu"][1]["Guid"])));
        Assert.Equal("Sent", (string)body["HeaderText"]);
        Assert.Equal("Fwd: Hello", (string)Assert.Single((await other.Request(Body))["Messages"])["Subject"]);
    }

    /// <summary>Sends a message to the user themself and shows the Inbox; returns the sidebar.</summary>
    private static async Task<JObject> SendToMyself(VmClient user, string subject)
    {
        await user.Request("EngineMessagesMasterVM");
        var sidebar = await user.Request(Sidebar);
        await user.Update(Sidebar, Screen.Values(("Compose", true)));
        // The body lists the user themself as Me among recipients; the first folder is then
        // selected.
        await user.Update(Body, Screen.Values(("SelectedMessage.Subject", subject), ("SelectedMessage.ToUserGuids", new[] { UserKey(await user.Request(Body), "Me") }), ("SendMessage", true)));
        await user.Update(Sidebar, Screen.Values(("SelectedBoxGuid", (string)sidebar["Menu"][0]["Guid"])));
        return sidebar;
    }

    [Fact]
    public async Task OpeningAMessageReadsIt()
    {
        await using var user = await SignIn("reader-user");
        var sidebar = await SendToMyself(user, "To me");
        var body = user[Body];
        // A message to oneself arrives unread, and opening it brings the count to zero.
        Assert.Equal(1, (int)sidebar["Menu"][0]["UnreadCount"]);
        await user.Update(Body, Screen.Values(("SelectedMessageGuid", (string)Assert.Single(body["Messages"])["Guid"])));
        Assert.Equal(0, (int)sidebar["Menu"][0]["UnreadCount"]);
    }

    /// <summary>A message sent a minute ago shows its time for a user whose today is not the server's (UTC) today.</summary>
    [Fact]
    public async Task AMessageOfTodayShowsItsTime()
    {
        await using var user = await SignIn("today-user");
        // UTC-12 before noon UTC, UTC+14 after it: the user's date is never the server's.
        var (name, shown, hours) = DateTime.UtcNow.Hour < 12 ? ("Dateline Standard Time", "(UTC-12:00) Date line", -12) : ("Line Islands Standard Time", "(UTC+14:00) Kiritimati", 14);
        var zone = new ElviLor.Data.Directory.Model.TimeZone { Name = name, DisplayName = shown, UtcOffset = TimeSpan.FromHours(hours) };
        // The zone is added to the directory only for this test and removed again once the message
        // is read.
        using (var context = ContentTests.Directory()) { context.TimeZoneRepository.Add(zone); context.TimeZoneRepository.Save(); }
        await InTimeZone("today-user", shown);
        await SendToMyself(user, "Now");
        var message = (await user.Request(Body))["Messages"].First(x => (string)x["Subject"] == "Now");
        using (var context = ContentTests.Directory()) { context.TimeZoneRepository.Remove(zone.Guid); context.TimeZoneRepository.Save(); }
        // The shown date must end the full date: for a message of the user's today that is its
        // time, not a date from the server's day.
        Assert.EndsWith((string)message["MessageDate"], (string)message["FullMessageDate"]);
    }
}
