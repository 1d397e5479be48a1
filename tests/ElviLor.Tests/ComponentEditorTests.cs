/*
 * Drives the engine's component editor screens end to end through an admin session, checking that
 * each edit view model adds, saves, reloads and deletes its records. Every test keeps the same
 * call order: request the editor, send AddEntity for a blank form, push field values with Update,
 * then send SaveEntity. The token returned by the first Request is read again after later
 * commands, so it follows the editor's current state. Setting SelectedGuid loads a stored record,
 * which is how saved values are read back. Nested lookups use a dotted path under the editor and
 * are requested before they are updated.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using Newtonsoft.Json.Linq;
using Xunit;
using static ElviLor.Tests.Screen;

namespace ElviLor.Tests;

/// <summary>The component editors: each saves a record with its component, and the calendar's parameters.</summary>
[Collection("host")]
public class ComponentEditorTests(HostFixture host)
{
    /// <summary>Each row is one screen: the editor, its grid and lookup, and the word its messages use.</summary>
    [Theory]
    [InlineData("Certificate", "Certificate")]
    [InlineData("Cluster", "Cluster")]
    [InlineData("DataHub", "Data Hub")]
    [InlineData("DataModel", "Data Model")]
    [InlineData("DataTransform", "Data Transform")]
    [InlineData("Device", "Device")]
    [InlineData("DocumentManagement", "Document Management")]
    [InlineData("Endpoint", "Endpoint")]
    [InlineData("FileSystem", "File System")]
    [InlineData("Host", "Host")]
    [InlineData("Identity", "Identity")]
    [InlineData("IdentityProvider", "Identity Provider")]
    [InlineData("MicroService", "Micro Service")]
    [InlineData("Publisher", "Publisher")]
    [InlineData("Queue", "Queue")]
    [InlineData("RemoteCall", "Remote Call")]
    [InlineData("Storage", "Storage")]
    [InlineData("Subscriber", "Subscriber")]
    [InlineData("Topic", "Topic")]
    public async Task ManageAComponentRecord(string screen, string word)
    {
        await using var admin = await host.Connect();
        // The screen key builds every view model name, e.g. "DataHub" gives "EngineDataHubEditVM",
        // "EngineDataHubGridVM" and "EngineDataHubLookupVM"; the word only goes into the record's
        // name.
        var editor = $"Engine{screen}EditVM";
        // The Guid in "N" format (32 hex digits, no dashes) makes the name unique among tests
        // sharing the host, so the Single lookup below finds exactly this record.
        var name = $"Test {word} {Guid.NewGuid():N}";
        var edit = await admin.Request(editor);
        await admin.Command(editor, "AddEntity");
        // Takes the first component the editor offers; the last test shows this list holds only
        // components of the editor's own kind, so the choice always fits.
        var component = (string)edit["ComponentListVM"]["Items"].First()["Key"];
        await admin.Update(editor, Values(("Name", name), ("Description", "made by a test")));
        // The lookup must be requested before it is updated; its SelectedKey is what reaches the
        // editor's ComponentGuid, which is checked after the reload.
        await admin.Request(editor + ".EngineComponentLookupVM");
        await admin.Update(editor + ".EngineComponentLookupVM", Values(("SelectedKey", component)));
        await admin.Command(editor, "SaveEntity");
        // The notification is passed as the failure message, so a refused save shows the server's
        // reason.
        Assert.True((bool)edit["ChangeSuccess"], (string)edit["NotificationMessage"]);
        // A successful save leaves the change tracker clean; a still-dirty tracker would mean the
        // saved state differs from the form.
        Assert.False((bool)edit["ChangeTrackerVM"]["IsDirty"]);

        Assert.Contains(name, await GridValues(admin, $"Engine{screen}GridVM"));
        // Single throws if the name is missing or appears twice, so this also proves the save
        // stored one record.
        var item = (await admin.Request($"Engine{screen}LookupVM"))["Items"].Single(x => (string)x["Value"] == name);
        // Loading by SelectedGuid replaces the form with the stored record, so the next two checks
        // read persisted values, not what was typed.
        await admin.Update(editor, Values(("SelectedGuid", (string)item["Key"])));
        Assert.Equal("made by a test", (string)edit["Description"]);
        Assert.Equal(component, (string)edit["ComponentGuid"]);

        // Deletes the record just loaded, so the shared host keeps no rows from this test.
        await admin.Command(editor, "DeleteEntity");
        Assert.Contains("removed successfully", (string)edit["NotificationMessage"]);
    }

    /// <summary>
    /// The calendar's component takes parameters: a country from a drop-down (required), the working
    /// days and whether weekends show.
    /// </summary>
    [Fact]
    public async Task ManageCalendarsWithTheirParameters()
    {
        await using var admin = await host.Connect();
        const string editor = "EngineCalendarEditVM";
        var edit = await admin.Request(editor);
        await admin.Command(editor, "AddEntity");
        await admin.Update(editor, Values(("Name", "Team calendar")));
        var groups = edit["ParameterGroups"];
        // The groups come back in a fixed order, Region first and Working week second; the indexed
        // paths used below depend on that order.
        Assert.Equal(new[] { "Region", "Working week" }, groups.Select(x => (string)x["GroupName"]));
        var country = groups[0]["Parameters"][0];
        Assert.Equal("dropdown", (string)country["InputRenderer"]);
        // The drop-down stores its key, not the shown text, so the key is taken from the helper
        // data for the "Japan (JP)" entry.
        var japan = (string)country["Helper"]["Data"].Single(x => (string)x["Value"] == "Japan (JP)")["Key"];

        await admin.Command(editor, "SaveEntity");
        // The save is refused while the required country parameter is empty, and the message names
        // it.
        Assert.False((bool)edit["ChangeSuccess"]);
        Assert.Contains("Please choose the country of the calendar.", (string)edit["NotificationMessage"]);
        // The helper re-requests the lookup on each call, so it always sees the current stored
        // calendars with this name.
        async Task<JToken[]> Calendars() => (await admin.Request("EngineCalendarLookupVM"))["Items"].Where(x => (string)x["Value"] == "Team calendar").ToArray();
        // Empty here proves the refused save wrote nothing.
        Assert.Empty(await Calendars());

        // The refused form, finished, is saved once.
        await admin.Update(editor, Values(("ParameterGroups.0.Parameters.0.Value", japan), ("ParameterGroups.1.Parameters.0.Value", 4)));
        // The paths read as group index, then parameter index: country in Region and the number of
        // working days in Working week. Single below proves the earlier refusal did not leave a
        // second calendar.
        await admin.Command(editor, "SaveEntity");
        Assert.True((bool)edit["ChangeSuccess"], (string)edit["NotificationMessage"]);
        var calendar = (string)(await Calendars()).Single()["Key"];

        // The next new calendar starts without the values of the one just saved.
        await admin.Command(editor, "AddEntity");
        // AddEntity resets the parameter values; a value carried over from the calendar just saved
        // would show up here.
        Assert.Null((string)edit["ParameterGroups"][0]["Parameters"][0]["Value"]);
        await admin.Update(editor, Values(("SelectedGuid", calendar)));
        Assert.Equal(japan, (string)edit["ParameterGroups"][0]["Parameters"][0]["Value"]);
        // The working days come back as 4, and the weekend flag reads true although this test
        // never set it.
        Assert.Equal(4, (int)edit["ParameterGroups"][1]["Parameters"][0]["Value"]);
        Assert.True((bool)edit["ParameterGroups"][1]["Parameters"][1]["Value"]);
    }

    /// <summary>
    /// Registers a component record, reads registrations back by Guid, and checks that an editor's
    /// component list is filtered by type.
    /// </summary>
    [Fact]
    public async Task ManageComponentRegistrations()
    {
        await using var admin = await host.Connect();
        const string editor = "EngineComponentEditVM";
        // ClassName takes the "Type, Assembly" form; the returned token gives the new record's
        // Guid below.
        var edit = await Add(admin, editor, Values(("Name", "Exporter"), ("DisplayName", "CSV Exporter"), ("ComponentType", "Exporters.IExporter"), ("ClassName", "Exporters.Csv, Exporters")));
        Assert.Contains("Exporter", await GridValues(admin, "EngineComponentGridVM"));
        var exporter = (string)edit["Guid"];
        // Each tuple is a Guid with the expected name and type: a fixed Guid the test expects to
        // be the Calendar registration, and the new exporter. AddEntity before each load starts
        // from a blank form.
        foreach (var (guid, name, type) in new[] { ("1c0e296d-81b7-4b1b-9b42-a0fffdbee9ef", "Calendar", "ElviLor.Components.Calendar.ICalendarComponent"), (exporter, "Exporter", "Exporters.IExporter") })
        {
            await admin.Command(editor, "AddEntity");
            await admin.Update(editor, Values(("SelectedGuid", guid)));
            Assert.Equal((name, type), ((string)edit["Name"], (string)edit["ComponentType"]));
        }
        // The exporter was loaded last, so these fields and the delete below apply to it.
        Assert.Equal(("CSV Exporter", "Exporters.Csv, Exporters"), ((string)edit["DisplayName"], (string)edit["ClassName"]));
        await admin.Command(editor, "DeleteEntity");
        Assert.Equal("Component removed successfully.", (string)edit["NotificationMessage"]);

        // An editor's component list offers only the components of its own kind.
        var calendars = await admin.Request("EngineCalendarEditVM");
        // The calendar editor offers exactly one entry, Calendar, so components of other types are
        // left out.
        Assert.Equal(new[] { "Calendar" }, calendars["ComponentListVM"]["Items"].Select(x => (string)x["Value"]));
    }

    [Fact]
    public async Task ADataTransformIsValidatedWithTheDefaultValidator()
    {
        await using var admin = await host.Connect();
        const string editor = "EngineDataTransformEditVM";
        var edit = await admin.Request(editor);
        await admin.Command(editor, "AddEntity");
        // An empty name fails the default validator on save.
        await admin.Update(editor, Values(("Name", "")));
        await admin.Command(editor, "SaveEntity");
        Assert.False((bool)edit["ValidationVM"]["IsValid"]);
        Assert.Contains("Name is required.", edit["ValidationVM"]["ValidationResult"].ToString());
        // The same message also reaches the notification, and ChangeSuccess is false.
        Assert.Equal((false, "Name is required."), ((bool)edit["ChangeSuccess"], (string)edit["NotificationMessage"]));
        // No grid row has an empty name, so the invalid transform was not stored.
        Assert.DoesNotContain("", await GridValues(admin, "EngineDataTransformGridVM"));

        // Each side's data model is chosen in its own lookup, the second reached by its property name.
        var models = new List<string>();
        // models[0] becomes the source side and models[1] the target side; unique names keep the
        // lookups unambiguous.
        foreach (var name in new[] { "Orders", "Invoices" })
            models.Add((string)(await Add(admin, "EngineDataModelEditVM", Values(("Name", $"{name} {Guid.NewGuid():N}"))))["Guid"]);
        // The source lookup keeps the plain data model name, while the target one is reached as
        // ToDataModelLookupVM; each is requested before its SelectedKey is set.
        await admin.Request(editor + ".EngineDataModelLookupVM");
        await admin.Update(editor + ".EngineDataModelLookupVM", Values(("SelectedKey", models[0])));
        await admin.Request(editor + ".ToDataModelLookupVM");
        await admin.Update(editor + ".ToDataModelLookupVM", Values(("SelectedKey", models[1])));
        await admin.Update(editor, Values(("Name", "Orders to invoices")));
        await admin.Command(editor, "SaveEntity");
        Assert.True((bool)edit["ValidationVM"]["IsValid"]);
        var transform = (string)edit["Guid"];
        await admin.Command(editor, "AddEntity");
        await admin.Update(editor, Values(("SelectedGuid", transform)));
        // After the reload, FromDataModelGuid and ToDataModelGuid, in that order, equal the two
        // chosen models.
        Assert.Equal(models, new[] { (string)edit["FromDataModelGuid"], (string)edit["ToDataModelGuid"] });

        // Reopened later, its lookups show the stored choices, and a new choice reaches the editor at once.
        await using var again = await host.Connect();
        // A second connection starts a fresh session; passing SelectedGuid with the request opens
        // the stored transform directly.
        var reopened = await again.Request(editor, Values(("SelectedGuid", transform)));
        var to = await again.Request(editor + ".ToDataModelLookupVM");
        // The target lookup opens on the stored key, and its value starts with "Invoices", the
        // name before the Guid suffix.
        Assert.Equal((models[1], true), ((string)to["SelectedKey"], ((string)to["Value"]).StartsWith("Invoices")));
        await again.Update(editor + ".ToDataModelLookupVM", Values(("SelectedKey", models[0])));
        // The changed lookup shows in the editor token already held, with no new request.
        Assert.Equal(models[0], (string)reopened["ToDataModelGuid"]);
    }

    /// <summary>A component record keeps its own source, tenant and dates; a cleared form starts from fresh dates.</summary>
    [Fact]
    public async Task AComponentRecordKeepsItsSourceAndTenant()
    {
        GuidString source, tenant;
        // The source and tenant are written straight through the directory context so the record
        // can point at non-default ones; their Guids are read after SaveChanges, and the context
        // is disposed before any screen is used.
        using (var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
        {
            var archive = new Data.Directory.Model.Source { Name = "Archive" };
            context.SourceRepository.Add(archive);
            var branch = new Data.Directory.Model.Tenant { Name = "Branch" };
            context.TenantRepository.Add(branch);
            context.SaveChanges();
            (source, tenant) = (archive.Guid, branch.Guid);
        }
        await using var admin = await host.Connect();
        const string editor = "EngineClusterEditVM";
        // The effective date is set in a past year so it can be told apart from the fresh date
        // after cancel.
        var edit = await Add(admin, editor, Values(("Name", $"Cluster {Guid.NewGuid():N}"), ("SourceGuid", source.ToString()), ("TenantGuid", tenant.ToString()),
            ("EffectiveFromDate", new DateTime(2020, 1, 1))));
        var cluster = (string)edit["Guid"];
        await admin.Command(editor, "AddEntity");
        await admin.Update(editor, Values(("SelectedGuid", cluster)));
        // Saving a reloaded record unchanged must keep its source, tenant and date; the reload
        // after it checks that.
        await admin.Command(editor, "SaveEntity");
        await admin.Update(editor, Values(("SelectedGuid", cluster)));
        // TenantName comes from the tenant Guid, so "Branch" shows the stored link resolved.
        Assert.Equal((source.ToString(), tenant.ToString(), "Branch"), ((string)edit["SourceGuid"], (string)edit["TenantGuid"], (string)edit["TenantName"]));
        Assert.Equal(2020, ((DateTime)edit["EffectiveFromDate"]).Year);

        // CancelEntity clears the form, and its effective date starts again in the current UTC
        // year.
        await admin.Command(editor, "CancelEntity");
        Assert.Equal(DateTime.UtcNow.Year, ((DateTime)edit["EffectiveFromDate"]).Year);
    }
}
