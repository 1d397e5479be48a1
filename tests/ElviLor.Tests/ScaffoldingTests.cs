/*
 * Drives the EngineScaffoldingVM screen through a connected admin client to check two things:
 * turning pasted JSON, XML, C# or Swagger source into generated classes, and running a scaffolder
 * that writes a zipped product. Generate resets the screen before each conversion so no earlier
 * source or target code carries over. The zip test adds connections and registers the blocking
 * WaitingScaffolder in the directory store. It then uses the shared Go semaphore to hold that
 * scaffolder mid-run, so Stop can be checked while a run is executing.
 */
using System.IO.Compression;
using ElviLor.Abstractions.Managers;
using ElviLor.Components.Scaffolder;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Scaffold.Configuration;
using ElviLor.Scaffold.Configuration.Scaffold;
using Newtonsoft.Json.Linq;
using Xunit;
using static ElviLor.Tests.Screen;

namespace ElviLor.Tests;

/// <summary>A scaffolder that waits until the test lets it go on.</summary>
public class WaitingScaffolder : IScaffolderComponent
{
    /// <summary>
    /// Starts with no permits, so Scaffold blocks until the test calls Release; the 10-second
    /// timeout lets it return on its own if nothing releases it.
    /// </summary>
    public static readonly SemaphoreSlim Go = new(0);

    /// <summary>
    /// Writes no output, and the bool from Wait is dropped, so a timed-out wait returns the same
    /// way as a released one.
    /// </summary>
    public void Scaffold(IScaffoldConfig config, ScaffolderConfig scaffolder, string outputPath) => Go.Wait(TimeSpan.FromSeconds(10));
}

/// <summary>Code generation from pasted source, and scaffolding a product into a zip.</summary>
[Collection("host")]
public class ScaffoldingTests(HostFixture host)
{
    private const string Screen = "EngineScaffoldingVM";

    /// <summary>
    /// Dispose then Request gives a fresh screen for each source. The Update sets SourceCode and a
    /// flag named GenerateCodeFrom plus the format, for example GenerateCodeFromJson. The returned
    /// state carries either TargetCode or NotificationMessage.
    /// </summary>
    private static async Task<JObject> Generate(VmClient admin, string source, string from)
    {
        await admin.Dispose(Screen);
        await admin.Request(Screen);
        return await admin.Update(Screen, Values(("SourceCode", source), ("GenerateCodeFrom" + from, true)));
    }

    [Fact]
    public async Task GenerateClassesFromSource()
    {
        await using var admin = await host.Connect();
        var state = await Generate(admin, """{"name": "Ann", "age": 7, "address": {"city": "Perth"}, "tags": ["a"]}""", "Json");
        Assert.Null((string)state["NotificationMessage"]);
        Assert.True((bool)state["ChangeSuccess"]);
        Assert.Equal("https://www.youtube.com", (string)state["Config"]["Product"]["Social"]["YouTube"]);
        var code = (string)state["TargetCode"];
        // The JSON root becomes a partial class named Root, and the nested address object becomes
        // its own Address type with a City property.
        Assert.Contains("public partial class Root", code);
        Assert.Contains("public Address Address { get; set; }", code);
        Assert.Contains("public string City { get; set; }", code);

        Assert.True((bool)(await Generate(admin, "<order id=\"7\"><customer>Ann</customer></order>", "XML"))["ChangeSuccess"]);
        // The state object from the first Generate is read again; the test expects it to show the
        // newest TargetCode after each later conversion.
        code = (string)state["TargetCode"];
        Assert.Contains("public partial class Order", code);
        Assert.Contains("public string Customer { get; set; }", code);

        // From C# only declarations survive: the namespace and base class stay, the
        // expression-bodied Name becomes an auto-property and the Feed method is dropped.
        Assert.True((bool)(await Generate(admin, "namespace Shop; public class Pet : Animal { private int _age; public string Name => _name; public void Feed() { } }", "CSharp"))["ChangeSuccess"]);
        code = (string)state["TargetCode"];
        Assert.Contains("namespace Shop;", code);
        Assert.Contains("public class Pet : Animal", code);
        Assert.Contains("public string Name { get; set; }", code);
        Assert.DoesNotContain("Feed", code);

        // From Swagger only the model classes under definitions are expected, with no client code.
        Assert.True((bool)(await Generate(admin, """{"swagger": "2.0", "info": {"title": "Shop", "version": "1"}, "paths": {}, "definitions": {"Pet": {"type": "object", "properties": {"name": {"type": "string"}}}}}""", "SwaggerJson"))["ChangeSuccess"]);
        code = (string)state["TargetCode"];
        Assert.Contains("public partial class Pet", code);
        Assert.DoesNotContain("Client", code);
    }

    [Fact]
    public async Task JsonThatIsNotValidGivesAnError()
    {
        await using var admin = await host.Connect();
        // A truncated JSON document must leave TargetCode null and put a message in
        // NotificationMessage.
        var state = await Generate(admin, "{\"name\": ", "Json");
        Assert.NotNull((string)state["NotificationMessage"]);
        Assert.Null((string)state["TargetCode"]);
        state = await Generate(admin, "public class { int", "CSharp");
        Assert.StartsWith("The C# source does not parse", (string)state["NotificationMessage"]);
    }

    [Fact]
    public async Task ScaffoldAProductIntoAZip()
    {
        await using var admin = await host.Connect();
        // Two SQLite connections are added so the generated appsettings can show that only the
        // picked one was used.
        await AddConnection(admin, "Scaffold chosen", "Data Source=chosen.db");
        await AddConnection(admin, "Scaffold other", "Data Source=other.db");
        var state = await admin.Request(Screen);
        var chosen = (string)state["DatabaseConnectionsList"].Single(x => (string)x["Name"] == "Scaffold chosen")["Guid"];
        var scaffolder = state["SourceScaffolderList"].Single(x => (string)x["Name"] == "Scaffolder");
        // TargetScaffolderListAdd takes the source entry serialized as JSON, and
        // DatabaseConnections sends only the chosen connection as a Guid/Name pair.
        await admin.Update(Screen, Values(("TargetScaffolderListAdd", scaffolder.ToString()), ("DatabaseConnections", new[] { new { Guid = chosen, Name = "Scaffold chosen" } })));
        Assert.True((bool)state["ShowScaffolderParameters"]);
        // Adding the scaffolder opens its parameter form as a child screen; its first parameter,
        // Namespace, is set to Acme.Shop.
        var parameters = await admin.Request(Screen + ".ScaffolderComponentVM");
        Assert.Equal("Namespace", (string)parameters["ParameterGroups"][0]["Parameters"][0]["ParameterName"]);
        await admin.Update(Screen + ".ScaffolderComponentVM", Values(("ParameterGroups.0.Parameters.0.Value", "Acme.Shop")));

        await admin.Update(Screen, Values(("StartScaffolder", true)));
        // Scaffolding runs in the background, so the test polls until ScaffoldResultString parses
        // with IsExecuted true.
        state = await admin.WaitFor(Screen, x => (string)x["ScaffoldResultString"] is { } s && (bool)JObject.Parse(s)["IsExecuted"]);
        var result = JObject.Parse((string)state["ScaffoldResultString"]);
        Assert.False((bool)result["IsError"], (string)result["Message"]);
        // The zip is looked up in an ElviLor folder under the temp directory, by the file name the
        // result reports.
        using var zip = ZipFile.OpenRead(Path.Combine(Path.GetTempPath(), "ElviLor", (string)result["OutputFileName"]));
        Assert.Contains("<RootNamespace>Acme.Shop</RootNamespace>", Read(zip, "Acme.Shop/Acme.Shop.csproj"));
        var settings = JObject.Parse(Read(zip, "Acme.Shop/appsettings.json"));
        Assert.Equal("Data Source=chosen.db", (string)((JProperty)settings["ConnectionStrings"].Single()).Value);
        Assert.Contains("https://api.nuget.org/v3/index.json", Read(zip, "nuget.config"));

        // Registers WaitingScaffolder as a directory component only when no component of that name
        // exists, so a store that outlives a run gets no duplicate.
        using (var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
            if (!context.ComponentRepository.Any(x => x.Name == "Waiting Scaffolder"))
            {
                var component = (Data.Directory.Model.Component)context.ComponentRepository.Create();
                (component.Name, component.DisplayName, component.ComponentType, component.ClassName) =
                    ("Waiting Scaffolder", "Waiting Scaffolder", typeof(IScaffolderComponent).FullName, typeof(WaitingScaffolder).AssemblyQualifiedName);
                context.ComponentRepository.Add(component);
                context.ComponentRepository.Save();
            }
        var waiting = (await admin.Request(Screen))["SourceScaffolderList"].Single(x => (string)x["Name"] == "Waiting Scaffolder");
        // Once started, the waiting scaffolder blocks on Go, which keeps IsExecuting true long
        // enough for Stop to be sent.
        await admin.Update(Screen, Values(("TargetScaffolderListAdd", waiting.ToString()), ("StartScaffolder", true)));
        await admin.WaitFor(Screen, x => (bool)x["IsExecuting"]);
        await admin.Update(Screen, Values(("StopScaffolder", true)));
        state = await admin.WaitFor(Screen, x => !(bool)x["IsExecuting"]);
        // Release comes only after the stopped state is seen, so the run cannot finish by itself
        // first; it frees the blocked Scaffold call.
        WaitingScaffolder.Go.Release();
        result = JObject.Parse((string)state["ScaffoldResultString"]);
        // A stopped run counts as cancelled, not as an error, and has no output file.
        Assert.Equal((true, false, null), ((bool)result["IsCancelled"], (bool)result["IsError"], (string)result["OutputFileName"]));
        Assert.Equal("Scaffold was stopped!", (string)result["Message"]);
    }

    private static string Read(ZipArchive zip, string name)
    {
        // The null-forgiving operator means a wrong entry path fails with an exception rather than
        // an assertion.
        using var reader = new StreamReader(zip.GetEntry(name)!.Open());
        return reader.ReadToEnd();
    }

    /// <summary>
    /// Creates a connection in its editor. AddEntity starts a new record, and the component lookup
    /// picks SQLite Database by display value. Only then are name and connection string set and
    /// saved. The check reads the edit object from the first Request and expects it to hold the
    /// save result.
    /// </summary>
    private static async Task AddConnection(VmClient admin, string name, string connectionString)
    {
        const string editor = "EngineDatabaseConnectionEditVM";
        var edit = await admin.Request(editor);
        await admin.Command(editor, "AddEntity");
        await admin.Request(editor + ".EngineComponentLookupVM");
        await admin.Update(editor + ".EngineComponentLookupVM", Values(("SelectedKey", (string)edit["ComponentListVM"]["Items"].Single(x => (string)x["Value"] == "SQLite Database")["Key"])));
        await admin.Update(editor, Values(("Name", name), ("ConnectionString", connectionString)));
        await admin.Command(editor, "SaveEntity");
        Assert.True((bool)edit["ChangeSuccess"], (string)edit["NotificationMessage"]);
    }
}
