/*
 * Exercises components through their editors over the view-model client. Each test gets its own
 * temporary SQLite sales database: database connections are tested against it, data sources and
 * queries are run on it, and reports are designed over it and viewed through a paged, filtered
 * viewer. A JSON document is validated, executed, parsed, compiled and formatted. Extra component
 * records are written straight into the directory database, so the tests can check how editors
 * handle components that cannot be loaded or that are of the wrong kind.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Components.DataSource;
using ElviLor.Components.DatabaseConnection;
using ElviLor.Components.Report;
using ElviLor.Data;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Xunit;
using static ElviLor.Tests.Screen;

namespace ElviLor.Tests;

/// <summary>A second report component: one row that names the report it ran for.</summary>
public class NamingReport : IReportComponent
{
    /// <summary>
    /// The report this component was handed through Entity, whose Name becomes the row's value.
    /// </summary>
    private IReport _report;

    public IDictionary<string, object> Arguments { private get; set; }

    /// <summary>
    /// Entity only keeps the report, and Execute reads it, so Execute needs Entity set first.
    /// </summary>
    public IReport Entity { set => _report = value; }

    /// <summary>
    /// The schema has one table "Names" with a single column "Report", so a designer over this
    /// component offers one field.
    /// </summary>
    public ReportSchemaModel GetSchema(ReportDataContext context) => new() { Tables = { new ReportSchemaTable { Name = "Names", Columns = { new ReportSchemaColumn { Name = "Report" } } } } };

    /// <summary>
    /// Each run adds exactly one row, whatever the arguments, so a viewer shows this report's own
    /// name.
    /// </summary>
    public void Execute(ReportDataContext context) => context.Result.Data.Rows.Add(new DynamicRecord { ["Report"] = _report.Name });
}

/// <summary>What components do: test a data source and a connection, run queries, work on documents.</summary>
[Collection("host")]
public class ComponentActionTests(HostFixture host) : IDisposable
{
    /// <summary>
    /// xUnit makes a new class instance for each test, so each test gets its own database file.
    /// </summary>
    private readonly string _database = Path.Combine(Path.GetTempPath(), $"elvilor-sales-{Guid.NewGuid():N}.db");

    /// <summary>
    /// The file is deleted after each test. SalesDatabase clears the connection pools, so no pooled
    /// connection should still hold the file.
    /// </summary>
    public void Dispose() => File.Delete(_database);

    /// <summary>A small database for the components to work on.</summary>
    private string SalesDatabase(string moreSql = "")
    {
        using var connection = new SqliteConnection($"Data Source={_database}");
        connection.Open();
        using var command = connection.CreateCommand();
        // The table holds North 10, South 20 and East 30, and moreSql can add rows. The operator
        // test adds a row with no region and Amount 40. A second call in one test would fail,
        // because the table already exists in the file.
        command.CommandText = "CREATE TABLE Sales (Region TEXT, Amount INTEGER); INSERT INTO Sales VALUES ('North', 10), ('South', 20), ('East', 30);" + moreSql;
        command.ExecuteNonQuery();
        // Pooled connections are released, so the file is closed before the host opens it.
        SqliteConnection.ClearAllPools();
        return $"Data Source={_database}";
    }

    /// <summary>Adds a record whose component is the one of that name.</summary>
    private static async Task<JObject> AddWithComponent(VmClient admin, string editor, string component, Dictionary<string, object> values)
    {
        var edit = await admin.Request(editor);
        await admin.Command(editor, "AddEntity");
        await admin.Request(editor + ".EngineComponentLookupVM");
        // The component's key comes from ComponentListVM in the editor's answer and is matched by
        // display name. The key is then set on the component lookup, which loads that component's
        // parameters.
        await admin.Update(editor + ".EngineComponentLookupVM", Values(("SelectedKey", (string)edit["ComponentListVM"]["Items"].Single(x => (string)x["Value"] == component)["Key"])));
        // The values are sent after the component is chosen, because choosing it can change the
        // parameter groups that paths like "ParameterGroups.0.Parameters.0.Value" address.
        await admin.Update(editor, values);
        await admin.Command(editor, "SaveEntity");
        Assert.True((bool)edit["ChangeSuccess"], (string)edit["NotificationMessage"]);
        return edit;
    }

    /// <summary>A database connection to the sales database and a tabular report of its Sales table, with the schema fetched: the editor.</summary>
    private async Task<JObject> AddSalesReport(VmClient admin, string name, string moreSql = "")
    {
        // The connection and the report share one name, so the report's first parameter can find
        // the connection by that name.
        await AddWithComponent(admin, "EngineDatabaseConnectionEditVM", "SQLite Database", Values(("Name", name), ("ConnectionString", SalesDatabase(moreSql))));
        // Parameter 0 of the tabular report is the database connection's key and parameter 1 is
        // the table name.
        var edit = await AddWithComponent(admin, "EngineReportEditVM", "Tabular Report", Values(("Name", name),
            ("ParameterGroups.0.Parameters.0.Value", await KeyOf(admin, "EngineDatabaseConnectionLookupVM", name)), ("ParameterGroups.0.Parameters.1.Value", "Sales")));
        // GetSchema fills ReportEditorVM's ChooseFields, which the tests read as the fields
        // available for the design.
        await admin.Update("EngineReportEditVM", Values(("GetSchema", true)));
        return edit;
    }

    /// <summary>Registers a component of that type and class, once.</summary>
    private static void Register(string name, Type type, string className)
    {
        // The component is written directly through the directory feature rather than through an
        // editor.
        using var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext();
        // The host is shared across the collection, so the name check keeps a second registration
        // from adding a duplicate.
        if (context.ComponentRepository.Any(x => x.Name == name))
            return;
        // Create returns the interface, and the cast to the model class gives access to the
        // settable properties below.
        var component = (ElviLor.Data.Directory.Model.Component)context.ComponentRepository.Create();
        (component.Name, component.DisplayName, component.ComponentType, component.ClassName) = (name, name, type.FullName, className);
        context.ComponentRepository.Add(component);
        context.ComponentRepository.Save();
    }

    [Fact]
    public async Task TestADatabaseConnection()
    {
        await using var admin = await host.Connect();
        // The test expects the host to fail to load this class name and to report "cannot be
        // loaded".
        Register("Missing Database", typeof(IDatabaseConnectionComponent), "ElviLor.Components.MissingDatabase, ElviLor.Core");
        const string editor = "EngineDatabaseConnectionEditVM";
        var edit = await AddWithComponent(admin, editor, "SQLite Database", Values(("Name", "Sales"), ("ConnectionString", SalesDatabase())));
        await admin.Update(editor, Values(("TestConnection", true)));
        Assert.True((bool)edit["ChangeSuccess"], (string)edit["NotificationMessage"]);

        // A file in a folder that does not exist cannot be opened, so the test reports errors
        // rather than success.
        await admin.Update(editor, Values(("ConnectionString", "Data Source=/no/such/folder/sales.db"), ("TestConnection", true)));
        Assert.False((bool)edit["ChangeSuccess"]);
        Assert.StartsWith("Errors: ", (string)edit["NotificationMessage"]);

        // AddWithComponent leaves the new record in the editor, so TestConnection and DeleteEntity
        // act on it.
        await AddWithComponent(admin, editor, "Missing Database", Values(("Name", "Sales elsewhere")));
        await admin.Update(editor, Values(("TestConnection", true)));
        Assert.False((bool)edit["ChangeSuccess"]);
        Assert.Contains("cannot be loaded", (string)edit["NotificationMessage"]);
        await admin.Command(editor, "DeleteEntity");
        Assert.Equal("Database Connection removed successfully.", (string)edit["NotificationMessage"]);
    }

    [Fact]
    public async Task TestADataSource()
    {
        await using var admin = await host.Connect();
        // The class given is a database connection component registered under the data-source
        // type. The editor is expected to refuse to activate it.
        Register("Not A Data Source", typeof(IDataSourceComponent), typeof(DatabaseConnectionComponent).AssemblyQualifiedName);
        const string editor = "EngineDataSourceEditVM";
        var edit = await admin.Request(editor);
        // For the SQLite data source, the first parameter is the connection string.
        await AddWithComponent(admin, editor, "SQLite Data Source", Values(("Name", "Sales feed"), ("ParameterGroups.0.Parameters.0.Value", SalesDatabase())));
        await admin.Update(editor, Values(("TestDataSource", true)));
        Assert.Equal("Success!", (string)edit["NotificationMessage"]);

        await admin.Update(editor, Values(("ParameterGroups.0.Parameters.0.Value", "Data Source=/no/such/folder/feed.db")));
        // The changed parameter is saved before testing, and the test then reports errors for the
        // missing folder.
        await admin.Command(editor, "SaveEntity");
        await admin.Update(editor, Values(("TestDataSource", true)));
        Assert.StartsWith("Errors: ", (string)edit["NotificationMessage"]);

        await AddWithComponent(admin, editor, "Not A Data Source", Values(("Name", "Sales by mistake")));
        await admin.Update(editor, Values(("TestDataSource", true)));
        Assert.False((bool)edit["ChangeSuccess"]);
        Assert.Equal("Unable to active Component for 'Sales by mistake'", (string)edit["NotificationMessage"]);
        await admin.Command(editor, "DeleteEntity");
        Assert.Equal("Data Source removed successfully.", (string)edit["NotificationMessage"]);
    }

    /// <summary>Runs the SQL of the query editor on the database connection and waits for the run to end.</summary>
    private static async Task<JObject> Run(VmClient admin, string sql, bool stop = false)
    {
        const string editor = "EngineQueryEditVM";
        // The start time of the last result is copied, so the wait below knows a new run has
        // finished and does not accept the previous result.
        var previous = admin[editor]["QueryResult"]?["StartDate"]?.DeepClone();
        await admin.Update(editor, Values(("EditorVM.Content", sql), ("ExecuteQuery", true)));
        if (stop)
        {
            // Stop is sent only once the run is seen executing; earlier it might reach an idle
            // editor.
            await admin.WaitFor(editor, x => (bool?)x["IsExecuting"] == true);
            await admin.Update(editor, Values(("StopQuery", true)));
            // A stopped run must end with IsExecuting false and IsCancelled true.
            return (JObject)(await admin.WaitFor(editor, x => (bool?)x["IsExecuting"] == false && (bool?)x["QueryResult"]["IsCancelled"] == true))["QueryResult"];
        }
        return (JObject)(await admin.WaitFor(editor, x => (bool?)x["IsExecuting"] == false && (bool?)x["QueryResult"]?["IsExecuted"] == true
            && !JToken.DeepEquals(x["QueryResult"]["StartDate"], previous)))["QueryResult"];
    }

    [Fact]
    public async Task RunAQueryAgainstADatabaseConnection()
    {
        await using var admin = await host.Connect();
        await AddWithComponent(admin, "EngineDatabaseConnectionEditVM", "SQLite Database", Values(("Name", "Sales for queries"), ("ConnectionString", SalesDatabase())));
        // The query's connection is picked by its name in the connection lookup.
        var connection = (string)(await admin.Request("EngineDatabaseConnectionLookupVM"))["Items"].Single(x => (string)x["Value"] == "Sales for queries")["Key"];
        const string editor = "EngineQueryEditVM";
        var edit = await AddWithComponent(admin, editor, "Query", Values(("Name", "Big sales"), ("SelectedDatabaseConnection", connection),
            ("EditorVM.Content", "SELECT Region, Amount FROM Sales WHERE Amount >= 20 ORDER BY Amount")));

        // Only amounts of 20 or more, ordered by amount, are returned: South 20, then East 30.
        var result = await Run(admin, "SELECT Region, Amount FROM Sales WHERE Amount >= 20 ORDER BY Amount");
        Assert.False((bool)result["IsError"], (string)result["ErrorMessage"]);
        Assert.Equal(new[] { "Region", "Amount" }, result["Columns"].Select(x => (string)x["title"]));
        Assert.All(result["Columns"], x => Assert.True((bool?)x["orderable"]));
        Assert.Equal(new[] { "South", "East" }, result["Items"].Select(x => (string)x["Region"]));

        await admin.Update(editor, Values(("EditorVM.Content", ""), ("ExecuteQuery", true)));
        // Empty SQL is not run. The result holds only the log line "No Query provided!" and no
        // items.
        result = (JObject)(await admin.WaitFor(editor, x => x["QueryResult"]["Log"].Any(l => (string)l["Message"] == "No Query provided!")))["QueryResult"];
        Assert.Single(result["Log"]);
        Assert.Empty(result["Items"]);

        result = await Run(admin, "SELECT Amount FROM Nowhere");
        Assert.True((bool)result["IsError"]);
        // The SQLite error text is passed through in ErrorMessage.
        Assert.Contains("no such table: Nowhere", (string)result["ErrorMessage"]);

        // Counting up to 30,000,000 through a recursive CTE runs long enough to be stopped while
        // executing.
        result = await Run(admin, "WITH RECURSIVE n(x) AS (SELECT 1 UNION ALL SELECT x + 1 FROM n WHERE x < 30000000) SELECT count(*) FROM n", stop: true);
        Assert.True((bool)result["IsCancelled"]);

        var query = (string)(await admin.Request("EngineQueryLookupVM"))["Items"].Single(x => (string)x["Value"] == "Big sales")["Key"];
        // AddEntity clears the editor, so the SQL checked after reselecting "Big sales" must come
        // from the saved query.
        await admin.Command(editor, "AddEntity");
        await admin.Update(editor, Values(("SelectedGuid", query)));
        Assert.Equal("SELECT Region, Amount FROM Sales WHERE Amount >= 20 ORDER BY Amount", (string)edit["EditorVM"]["Content"]);
    }

    [Fact]
    public async Task EditAndRunADocument()
    {
        await using var admin = await host.Connect();
        const string editor = "EngineDocumentEditVM";
        var edit = await AddWithComponent(admin, editor, "JSON Document", Values(("Name", "Prices"),
            ("EditorVM.Content", "{\"fruit\":[{\"name\":\"apple\",\"price\":3},{\"name\":\"pear\",\"price\":5}]}"),
            ("ParameterGroups.0.Parameters.0.Value", "$.fruit[?(@.price > 4)].name")));
        JToken Editor() => edit["EditorVM"];

        await admin.Update(editor, Values(("Validate", true)));
        Assert.Equal("Valid JSON.", (string)Editor()["StatusText"]);
        await admin.Update(editor, Values(("Execute", true)));
        Assert.Equal(new[] { "pear" }, JArray.Parse((string)Editor()["Output"]).Select(x => (string)x));
        await admin.Update(editor, Values(("Parse", true)));
        // Parse output lists the paths in the document, including the second fruit's price.
        Assert.Contains("fruit[1].price", (string)Editor()["Output"]);
        await admin.Update(editor, Values(("Compile", true)));
        // Compiling this document gives its content back unchanged.
        Assert.Equal("{\"fruit\":[{\"name\":\"apple\",\"price\":3},{\"name\":\"pear\",\"price\":5}]}", (string)Editor()["Output"]);
        // The compiled content is saved with the document and comes back when it is opened again.
        var compiled = (string)Editor()["Output"];
        await admin.Command(editor, "SaveEntity");
        await admin.Command(editor, "AddEntity");
        await admin.Update(editor, Values(("SelectedGuid", await KeyOf(admin, "EngineDocumentLookupVM", "Prices"))));
        // After AddEntity and a reload by key, Cooked holds the compiled text, which shows it was
        // saved with the document.
        Assert.Equal(compiled, (string)Editor()["Cooked"]);
        await admin.Update(editor, Values(("Format", true)));
        Assert.True((bool)Editor()["IncludeContent"]);
        // Format indents by two spaces. The expected text swaps "\r\n" for the platform's newline,
        // so the check holds on any system.
        Assert.StartsWith("{\r\n  \"fruit\"".Replace("\r\n", Environment.NewLine), (string)Editor()["Content"]);

        // ExecuteCommand calls a component method by name and reports the outcome in StatusText.
        await admin.Update(editor, Values(("ExecuteCommand", "Compile")));
        Assert.Equal("Compiled.", (string)Editor()["StatusText"]);
        await admin.Update(editor, Values(("EditorVM.Content", "{ \"fruit\": [ }"), ("Validate", true)));
        Assert.Contains("Unexpected character", (string)Editor()["StatusText"]);
        await admin.Update(editor, Values(("ExecuteCommand", "NoSuchCommand")));
        Assert.Equal("Unable to find method NoSuchCommand on component.", (string)Editor()["StatusText"]);
        // Compile on the broken content reports the same parse error as Validate.
        await admin.Update(editor, Values(("ExecuteCommand", "Compile")));
        Assert.Contains("Unexpected character", (string)Editor()["StatusText"]);
    }

    [Fact]
    public async Task DesignAndRunAReport()
    {
        await using var admin = await host.Connect();
        const string editor = "EngineReportEditVM";
        var edit = await AddSalesReport(admin, "Sales by region");
        var fields = (JArray)edit["ReportEditorVM"]["ChooseFields"];
        Assert.Equal(new[] { "Region", "Amount" }, fields.Select(x => (string)x["fieldName"]));
        // The design keeps both fields and makes Amount filterable, so the viewer gets a single
        // filter, Filters.0, on Amount.
        fields[1]["isFilterable"] = true;
        // UpdateReportVM takes the design as a JSON string, not as an object.
        await admin.Update(editor, Values(("UpdateReportVM", new JObject { ["SelectedFields"] = fields }.ToString())));
        await admin.Command(editor, "SaveEntity");
        Assert.True((bool)edit["ChangeSuccess"], (string)edit["NotificationMessage"]);

        const string viewer = "EngineReportViewerVM";
        var view = await admin.Request(viewer);
        var report = (string)(await admin.Request("EngineReportLookupVM"))["Items"].Single(x => (string)x["Value"] == "Sales by region")["Key"];
        // PageSize is set before the report is selected, so the first run already shows two rows
        // of the three: North and South.
        await admin.Update(viewer, Values(("PagerVM.PageSize", 2), ("SelectedGuid", report)));
        Assert.Equal(3, (int)view["ReportResult"]["Pager"]["TotalRecords"]);
        Assert.Equal(new[] { "North", "South" }, view["ReportResult"]["Data"]["Rows"].Select(x => (string)x["Region"]));

        await admin.Update(viewer, Values(("PagerVM.CurrentPage", 2), ("RunReport", true)));
        Assert.Equal(new[] { "East" }, view["ReportResult"]["Data"]["Rows"].Select(x => (string)x["Region"]));

        // Filtering Amount >= 20 leaves South 20 and East 30, so the total drops to 2 and both fit
        // on page 1.
        await admin.Update(viewer, Values(("PagerVM.CurrentPage", 1), ("Filters.0.FieldOperator", ">="), ("Filters.0.Value", "20"), ("RunReport", true)));
        Assert.Equal(2, (int)view["ReportResult"]["Pager"]["TotalRecords"]);
        Assert.Equal(new[] { "South", "East" }, view["ReportResult"]["Data"]["Rows"].Select(x => (string)x["Region"]));
        // Selecting the report again resets its filters, so all 3 rows count again.
        await admin.Update(viewer, Values(("SelectedGuid", report)));
        Assert.Equal(3, (int)view["ReportResult"]["Pager"]["TotalRecords"]);

        // A viewer opened on the report carries its filters and result in the first answer.
        var opened = await admin.Request(viewer + "$opened", new { SelectedGuid = report });
        Assert.Equal(3, (int)opened["ReportResult"]["Pager"]["TotalRecords"]);
        Assert.NotEmpty(opened["Filters"]);
    }

    [Fact]
    public async Task EachReportKeepsItsOptionsAndRunsThroughItsOwnComponent()
    {
        await using var admin = await host.Connect();
        Register("Naming Report", typeof(IReportComponent), typeof(NamingReport).AssemblyQualifiedName);
        const string editor = "EngineReportEditVM";
        var edit = await AddSalesReport(admin, "Sales by area");
        // The Region field is copied and shown as "Area", while its database name stays Region, as
        // the check after the reload shows.
        var area = edit["ReportEditorVM"]["ChooseFields"][0].DeepClone();
        (area["fieldName"], area["isFilterable"]) = ("Area", true);
        await admin.Update(editor, Values(("UpdateReportVM", new JObject { ["SelectedFields"] = new JArray(area) }.ToString()), ("ReportEditorVM.IncludeSubTotal", true)));
        await admin.Command(editor, "SaveEntity");
        var sales = await KeyOf(admin, "EngineReportLookupVM", "Sales by area");
        await admin.Command(editor, "AddEntity");
        // AddEntity clears the editor first, so the subtotal flag and field read next come from
        // the saved report.
        await admin.Update(editor, Values(("SelectedGuid", sales), ("GetSchema", true)));
        Assert.True((bool)edit["ReportEditorVM"]["IncludeSubTotal"]);
        Assert.Equal("Region", (string)edit["ReportEditorVM"]["SelectedFields"][0]["fieldDbName"]);

        // The registered component needs no parameters, so a name is enough to save it.
        await AddWithComponent(admin, editor, "Naming Report", Values(("Name", "Report names")));
        await admin.Update(editor, Values(("GetSchema", true)));
        // The design takes every field the schema offered, here the single "Report" column.
        await admin.Update(editor, Values(("UpdateReportVM", new JObject { ["SelectedFields"] = edit["ReportEditorVM"]["ChooseFields"] }.ToString())));
        await admin.Command(editor, "SaveEntity");

        const string viewer = "EngineReportViewerVM";
        var view = await admin.Request(viewer);
        await admin.Update(viewer, Values(("SelectedGuid", sales)));
        Assert.Equal("North", (string)view["ReportResult"]["Data"]["Rows"][0]["Area"]);
        // The only filter is on Area, so the value "South" leaves South's single row.
        await admin.Update(viewer, Values(("Filters.0.Value", "South"), ("RunReport", true)));
        Assert.Equal("South", (string)view["ReportResult"]["Data"]["Rows"].Single()["Area"]);
        await admin.Update(viewer, Values(("SelectedGuid", await KeyOf(admin, "EngineReportLookupVM", "Report names"))));
        // The row carries the report's own name, which shows the viewer ran this report through
        // NamingReport and not the tabular component.
        Assert.Equal("Report names", (string)view["ReportResult"]["Data"]["Rows"].Single()["Report"]);
    }

    [Fact]
    public async Task PickingAnotherReportInAnOpenViewerAndEditorShowsItsOwnDesign()
    {
        await using var admin = await host.Connect();
        const string editor = "EngineReportEditVM", viewer = "EngineReportViewerVM";
        var edit = await AddSalesReport(admin, "Regions picked");
        var fields = (JArray)edit["ReportEditorVM"]["ChooseFields"].DeepClone();
        // Both fields are made filterable in the copy. "Regions picked" keeps only Region with
        // subtotals, and "Amounts picked" keeps only Amount without subtotals.
        fields[0]["isFilterable"] = fields[1]["isFilterable"] = true;
        await admin.Update(editor, Values(("UpdateReportVM", new JObject { ["SelectedFields"] = new JArray(fields[0]) }.ToString()), ("ReportEditorVM.IncludeSubTotal", true)));
        await admin.Command(editor, "SaveEntity");
        await AddWithComponent(admin, editor, "Tabular Report", Values(("Name", "Amounts picked"),
            ("ParameterGroups.0.Parameters.0.Value", await KeyOf(admin, "EngineDatabaseConnectionLookupVM", "Regions picked")), ("ParameterGroups.0.Parameters.1.Value", "Sales")));
        await admin.Update(editor, Values(("UpdateReportVM", new JObject { ["SelectedFields"] = new JArray(fields[1]) }.ToString())));
        await admin.Command(editor, "SaveEntity");

        var view = await admin.Request(viewer);
        foreach (var (name, field, subTotal) in new[] { ("Regions picked", "Region", true), ("Amounts picked", "Amount", false) })
        {
            var report = await KeyOf(admin, "EngineReportLookupVM", name);
            // Both the open viewer and the open editor switch reports each time, so any state left
            // from the previous report would show in the checks.
            await admin.Update(viewer, Values(("SelectedGuid", report)));
            await admin.Update(editor, Values(("SelectedGuid", report)));
            Assert.Equal(field, (string)view["Filters"].Single()["Field"]["fieldName"]);
            Assert.Equal(field, (string)edit["ReportEditorVM"]["SelectedFields"].Single()["fieldName"]);
            Assert.Equal(subTotal, (bool)edit["ReportEditorVM"]["IncludeSubTotal"]);
        }
    }

    [Fact]
    public async Task TheReportViewerRunsOrAndEveryOperatorTheDesignerOffers()
    {
        await using var admin = await host.Connect();
        // A fourth row with no region and Amount 40 is added, so blank checks have something to
        // match.
        var edit = await AddSalesReport(admin, "Sales filtered", "INSERT INTO Sales VALUES (NULL, 40);");
        var fields = (JArray)edit["ReportEditorVM"]["ChooseFields"];
        // With every field filterable, Filters.0 is Region and Filters.1 is Amount, in the order
        // of ChooseFields.
        foreach (var field in fields)
            field["isFilterable"] = true;
        await admin.Update("EngineReportEditVM", Values(("UpdateReportVM", new JObject { ["SelectedFields"] = fields }.ToString())));
        await admin.Command("EngineReportEditVM", "SaveEntity");

        const string viewer = "EngineReportViewerVM";
        var view = await admin.Request(viewer);
        await admin.Update(viewer, Values(("SelectedGuid", await KeyOf(admin, "EngineReportLookupVM", "Sales filtered"))));
        // Rows with a null region are shown as "blank".
        string Regions() => string.Join(",", view["ReportResult"]["Data"]["Rows"].Select(x => (string)x["Region"] ?? "blank"));
        await admin.Update(viewer, Values(("Filters.0.Value", "North"), ("Filters.1.AndOr", " OR "), ("Filters.1.FieldOperator", ">="), ("Filters.1.Value", "30"), ("RunReport", true)));
        // Region = North OR Amount >= 30 keeps North 10, East 30 and the blank row with 40. South
        // 20 matches neither.
        Assert.Equal("North,East,blank", Regions());

        // With the Amount value cleared, the expected regions in the loop follow from the Region
        // filter alone.
        await admin.Update(viewer, Values(("Filters.1.Value", "")));
        foreach (var (op, value, regions) in new[] { ("not equal", "North", "South,East"), ("not like", "S%", "North,East"), ("in", "North, East", "North,East"),
            ("is blank", "", "blank"), ("is not blank", "", "North,South,East") })
        {
            await admin.Update(viewer, Values(("Filters.0.FieldOperator", op), ("Filters.0.Value", value), ("RunReport", true)));
            Assert.Equal(regions, Regions());
        }
    }
}
