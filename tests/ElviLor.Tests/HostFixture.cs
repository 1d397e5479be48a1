using System.Collections.Concurrent;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json.Linq;
using Xunit;


namespace ElviLor.Tests;

/// <summary>The real host in-process, on an in-memory database, shared by every test.</summary>
public class HostFixture : WebApplicationFactory<Program>
{
    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("ConnectionStrings:Directory", "Data Source=file:elvilor-tests?mode=memory&cache=shared");
        builder.UseSetting("ConnectionStrings:Identity", "Data Source=file:elvilor-tests-identity?mode=memory&cache=shared");
        builder.UseSetting("Administrator:Password", AdministratorPassword);
        builder.UseSetting("ConnectionStrings:Log", "Data Source=file:elvilor-tests-log?mode=memory&cache=shared");
        foreach (var service in new[] { "SMTP", "SMB", "SSH", "Messaging", "Web" })
            builder.UseSetting($"Config:Services:{service}:Port", "0");
        builder.UseSetting("Oidc:StandIn", "http://127.0.0.1:0");
    }

    public const string AdministratorPassword = "Test-Admin-1";

    /// <summary>A connection to /vm signed in with these credentials, the administrator's by default.</summary>
    public async Task<VmClient> Connect(string userName = "admin", string password = AdministratorPassword)
    {
        var credentials = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes($"{userName}:{password}"));
        var connection = new HubConnectionBuilder()
            .WithUrl(new Uri(Server.BaseAddress, "vm"), options =>
            {
                options.Transports = HttpTransportType.WebSockets;
                options.SkipNegotiation = true;
                options.WebSocketFactory = (context, cancel) =>
                {
                    var client = Server.CreateWebSocketClient();
                    client.ConfigureRequest = request => request.Headers["Authorization"] = "Basic " + credentials;
                    return new ValueTask<System.Net.WebSockets.WebSocket>(client.ConnectAsync(context.Uri, cancel));
                };
            })
            .Build();
        var client = new VmClient(connection);
        await connection.StartAsync();
        return client;
    }
}

[CollectionDefinition("host")]
public class HostCollection : ICollectionFixture<HostFixture>
{
}

/// <summary>A browser's side of /vm: it keeps the state of each view model from the ResponseVM answers.</summary>
public sealed class VmClient : IAsyncDisposable
{
    private readonly HubConnection _connection;
    private readonly ConcurrentDictionary<string, JObject> _states = new();
    private int _received;

    public VmClient(HubConnection connection)
    {
        _connection = connection;
        _connection.On<string, string>("ResponseVM", (vmId, json) =>
        {
            var state = _states.GetOrAdd(vmId, _ => new JObject());
            var update = JObject.Parse(json);
            lock (state)
            {
                // A list comes in as a new array, so a test still reading the one it holds does not see it change under it.
                foreach (var list in update.Properties().Where(x => x.Value is JArray).ToList())
                {
                    list.Remove();
                    state[list.Name] = list.Value;
                }
                state.Merge(update, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            }
            Interlocked.Increment(ref _received);
        });
    }

    public JObject this[string vmId] => _states.GetOrAdd(vmId, _ => new JObject());

    public Task<JObject> Request(string vmId, object vmArg = null) => Call(vmId, "RequestVM", vmArg);

    public Task<JObject> Update(string vmId, object data) => Call(vmId, "UpdateVM", data);

    public Task<JObject> Command(string vmId, string command) => Call(vmId, "CommandVM", command);

    public Task Dispose(string vmId) => _connection.InvokeAsync("DisposeVM", vmId);

    /// <summary>Calls the hub, then waits until the answers it says the connection has been sent have arrived.</summary>
    private async Task<JObject> Call(string vmId, string method, object argument)
    {
        var sent = await _connection.InvokeAsync<int>(method, vmId, argument);
        for (var i = 0; i < 500 && Volatile.Read(ref _received) < sent; i++)
            await Task.Delay(10);
        return this[vmId];
    }

    /// <summary>Waits until the view model's state, which work in the background pushes, meets the condition (read while no answer is merged into it).</summary>
    public async Task<JObject> WaitFor(string vmId, Func<JObject, bool> condition)
    {
        bool Met() { var state = this[vmId]; lock (state) return condition(state); }
        for (var i = 0; i < 1000 && !Met(); i++)
            await Task.Delay(10);
        return this[vmId];
    }

    public ValueTask DisposeAsync() => _connection.DisposeAsync();
}

/// <summary>What a page does with a screen, in a line each.</summary>
public static class Screen
{
    public static Dictionary<string, object> Values(params (string, object)[] values) => values.ToDictionary(x => x.Item1, x => x.Item2);

    /// <summary>The key of the item a lookup shows with this value.</summary>
    public static async Task<string> KeyOf(VmClient client, string lookup, string value) =>
        (string)(await client.Request(lookup))["Items"].Single(x => (string)x["Value"] == value)["Key"];

    /// <summary>A page of a DataTables grid: its rows after the page request.</summary>
    public static async Task<JArray> Grid(VmClient client, string grid, object pageInfo)
    {
        var state = await client.Request(grid);
        await client.Update(grid, Values(("PageInfo", pageInfo)));
        return (JArray)state["Data"];
    }

    /// <summary>The first 50 rows of a DataTables grid sorted by the field, as the field's values.</summary>
    public static async Task<string[]> GridValues(VmClient client, string grid, string field = "Name") =>
        (await Grid(client, grid, new { start = 0, length = 50, draw = 1, columns = new[] { new { data = field } }, order = new[] { new { column = 0, dir = "asc" } } }))
            .Select(x => (string)x[field]).ToArray();

    /// <summary>Adds a record through an editor: AddEntity, the values, SaveEntity; the save must succeed.</summary>
    public static async Task<JObject> Add(VmClient client, string editor, Dictionary<string, object> values)
    {
        var state = await client.Request(editor);
        await client.Command(editor, "AddEntity");
        await client.Update(editor, values);
        await client.Command(editor, "SaveEntity");
        Assert.True((bool)state["ChangeSuccess"], (string)state["NotificationMessage"]);
        return state;
    }
}
