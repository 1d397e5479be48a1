using System.Text.Json;
using ElviLor.Engine.Threading;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;

namespace ElviLor.Web.ViewModel;

/// <summary>
/// The browser's way to the view models: it requests one, sets its properties, sends it commands
/// and disposes it. Each answer comes back on the caller's connection as ResponseVM(vmId, json).
/// </summary>
public class ViewModelHub : Hub
{
    private readonly IViewModelControllerFactory _factory;
    private readonly IAuthorizationService _authorization;
    private readonly IConfiguration _configuration;

    public ViewModelHub(IViewModelControllerFactory factory, IAuthorizationService authorization, IConfiguration configuration)
    {
        _factory = factory;
        _authorization = authorization;
        _configuration = configuration;
    }

    private ViewModelController Controller => _factory.GetInstance(Context.ConnectionId, this);

    /// <summary>Each call answers how many ResponseVM messages the connection has been sent, up to the call's last one.</summary>
    public Task<int> RequestVM(string vmId, object vmArg) => Run(async () =>
    {
        await Authorize(vmId);
        return await Controller.RequestVM(vmId, ToToken(vmArg));
    });

    public Task<int> UpdateVM(string vmId, Dictionary<string, object> vmData) =>
        Run(() => Controller.UpdateVM(vmId, vmData.ToDictionary(x => x.Key, x => ToToken(x.Value))));

    public Task<int> CommandVM(string vmId, string command) => Run(() => Controller.CommandVM(vmId, command));

    public void DisposeVM(string vmId)
    {
        CarbonThread.CurrentPrincipal = Context.User;
        Controller.DisposeVM(vmId);
    }

    public override Task OnDisconnectedAsync(Exception exception)
    {
        _factory.Remove(Context.ConnectionId);
        return base.OnDisconnectedAsync(exception);
    }

    /// <summary>
    /// Refuses a screen whose namespace the setting ScreenPolicies gives a policy that the caller
    /// does not meet ("namespace": "policy name", the longest namespace that matches).
    /// </summary>
    private async Task Authorize(string vmId)
    {
        var type = ViewModelController.FindType(vmId.Split('.', '$')[0]);
        var policy = _configuration.GetSection("ScreenPolicies").GetChildren()
            .Where(x => type?.Namespace != null && (type.Namespace + ".").StartsWith(x.Key + "."))
            .OrderByDescending(x => x.Key.Length).Select(x => x.Value).FirstOrDefault();
        if (policy != null && !(await _authorization.AuthorizeAsync(Context.User, policy)).Succeeded)
            throw new HubException($"{vmId} is not allowed for this user.");
    }

    private static JToken ToToken(object value) =>
        value is JsonElement element ? JToken.Parse(element.GetRawText()) : value is null ? JValue.CreateNull() : JToken.FromObject(value);

    /// <summary>Runs the call as the caller's principal, and reports a failure to the caller with its message.</summary>
    private async Task<int> Run(Func<Task<int>> call)
    {
        CarbonThread.CurrentPrincipal = Context.User;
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
