using System.Text.Json;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;

namespace ElviLor.Web.ViewModel;

/// <summary>
/// The browser's way to the view models: it requests one, sets its properties, sends it commands
/// and disposes it. Each answer comes back on the caller's connection as ResponseVM(vmId, json).
/// </summary>
public class ViewModelHub : Hub
{
    private readonly IViewModelControllerFactory _factory;

    public ViewModelHub(IViewModelControllerFactory factory)
    {
        _factory = factory;
    }

    private ViewModelController Controller => _factory.GetInstance(Context.ConnectionId, this);

    /// <summary>Each call answers how many ResponseVM messages it sent.</summary>
    public Task<int> RequestVM(string vmId, object vmArg) => Run(() => Controller.RequestVM(vmId, vmArg));

    public Task<int> UpdateVM(string vmId, Dictionary<string, object> vmData) =>
        Run(() => Controller.UpdateVM(vmId, vmData.ToDictionary(x => x.Key, x => ToToken(x.Value))));

    public Task<int> CommandVM(string vmId, string command) => Run(() => Controller.CommandVM(vmId, command));

    public void DisposeVM(string vmId) => Controller.DisposeVM(vmId);

    public override Task OnDisconnectedAsync(Exception exception)
    {
        _factory.Remove(Context.ConnectionId);
        return base.OnDisconnectedAsync(exception);
    }

    private static JToken ToToken(object value) =>
        value is JsonElement element ? JToken.Parse(element.GetRawText()) : value is null ? JValue.CreateNull() : JToken.FromObject(value);

    /// <summary>Reports a failure to the caller with its message.</summary>
    private static async Task<int> Run(Func<Task<int>> call)
    {
        try
        {
            return await call();
        }
        catch (Exception e) when (e is not HubException)
        {
            throw new HubException(e.Message, e);
        }
    }
}
