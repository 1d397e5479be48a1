/*
 * Keeps one ViewModelController per key, usually a SignalR connection id. Every controller sends
 * its answers through one delegate that calls the client method "ResponseVM" on that connection
 * alone. Remove disposes the controller it takes out.
 */
using System.Collections.Concurrent;
using Microsoft.AspNetCore.SignalR;

namespace ElviLor.Web.ViewModel;

/// <summary>One controller per connection; answers go back to that connection as ResponseVM.</summary>
public class ViewModelControllerFactory : IViewModelControllerFactory
{
    private readonly ConcurrentDictionary<string, ViewModelController> _controllers = new();

    public ViewModelControllerFactory(IHubContext<ViewModelHub> hubContext)
    {
        ResponseDelegate = (connectionId, vmId, vmData) => hubContext.Clients.Client(connectionId).SendAsync("ResponseVM", vmId, vmData);
    }

    public ViewModelController.VMResponseDelegate ResponseDelegate { get; set; }

    public ViewModelController GetInstance(string key, ViewModelHub hub)
    {
        // GetOrAdd returns the controller already held for a key, so repeated calls for one
        // connection share it.
        return _controllers.GetOrAdd(key, x => new ViewModelController(x, ResponseDelegate));
    }

    public bool Remove(string key)
    {
        // An unknown key gives false and disposes nothing.
        if (!_controllers.TryRemove(key, out var controller))
            return false;
        controller.Dispose();
        return true;
    }
}
