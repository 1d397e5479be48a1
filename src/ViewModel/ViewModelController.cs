using System.Collections.Concurrent;
using System.Reflection;
using ElviLor.Abstractions.Managers;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base;
using Newtonsoft.Json.Linq;

namespace ElviLor.Web.ViewModel;

/// <summary>
/// The view models of one connection. A view model is addressed by its class name, "Name$instance"
/// for an instance id, and "Master.Child" for a view model that its master hands out.
/// </summary>
public class ViewModelController : IDisposable
{
    public delegate Task VMResponseDelegate(string connectionId, string vmId, string vmData);

    private readonly string _connectionId;
    private readonly VMResponseDelegate _response;
    private readonly ConcurrentDictionary<string, BaseVM> _viewModels = new();
    private readonly object _sendLock = new();
    private Task _sending = Task.CompletedTask;
    private int _sent;

    public ViewModelController(string connectionId, VMResponseDelegate response)
    {
        _connectionId = connectionId;
        _response = response;
    }

    private static readonly Lazy<Dictionary<string, Type>> s_types = new(() => AppDomain.CurrentDomain.GetAssemblies()
        .SelectMany(x => { try { return x.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
        .Where(x => typeof(BaseVM).IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition)
        .GroupBy(x => x.Name).ToDictionary(x => x.Key, x => x.First()));

    /// <summary>The view-model class of that name, or null when there is none.</summary>
    public static Type FindType(string typeName)
    {
        return s_types.Value.GetValueOrDefault(typeName);
    }

    /// <summary>
    /// Builds the view model of that class name, or null when there is none: with the instance id
    /// when it takes one, else with no arguments.
    /// </summary>
    public static BaseVM CreateInstanceByTypeName(string typeName, string instanceId)
    {
        var type = FindType(typeName);
        if (type is null)
            return null;
        try
        {
            if (instanceId != null && type.GetConstructor(new[] { typeof(string) }) is { } withId)
                return (BaseVM)withId.Invoke(new object[] { instanceId });
            if (type.GetConstructor(Type.EmptyTypes) is { } plain)
                return (BaseVM)plain.Invoke(null);
            // Otherwise the shortest constructor, with the program's services for its parameters
            // (nothing where none is registered).
            var constructor = type.GetConstructors().OrderBy(x => x.GetParameters().Length).First();
            return (BaseVM)constructor.Invoke(constructor.GetParameters()
                .Select(x => ServiceLocator.Current.Provider?.GetService(x.ParameterType)).ToArray());
        }
        catch (TargetInvocationException e) when (e.InnerException != null)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
    }

    /// <summary>
    /// Sets the properties the browser sent with the request (an object of them, as UpdateVM takes),
    /// sends the whole state of the view model, then what its PostLoad changed.
    /// </summary>
    public async Task<int> RequestVM(string vmId, object vmArg)
    {
        var vm = Resolve(vmId);
        if (vmArg is JObject values)
            Apply(vm, values);
        vm.Pusher = x => Send(vmId, x);
        vm.TakeChanges();
        Enqueue(vmId, ViewModelJson.Serialize(vm));
        await vm.PostLoad();
        vm.PushUpdates();
        return await Flush();
    }

    /// <summary>
    /// Runs the setters of the properties the browser sent, then sends what they changed, also in its
    /// masters (a lookup's choice reaches its editor's field through a binding).
    /// </summary>
    public async Task<int> UpdateVM(string vmId, IDictionary<string, JToken> vmData)
    {
        var vm = Find(vmId);
        Apply(vm, vmData);
        vm.PushUpdates();
        for (var i = vmId.LastIndexOf('.'); i > 0; i = vmId.LastIndexOf('.', i - 1))
            Resolve(vmId[..i]).PushUpdates();
        return await Flush();
    }

    private static void Apply(BaseVM vm, IEnumerable<KeyValuePair<string, JToken>> values)
    {
        foreach (var (name, value) in values)
        {
            try
            {
                ViewModelJson.SetProperty(vm, name, value);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    /// <summary>Raises OnCommand for the masters that relay it, then runs the command on the view model.</summary>
    public async Task<int> CommandVM(string vmId, string command)
    {
        var vm = Find(vmId);
        var args = new ViewModelCommandEventArgs { Command = command };
        vm.RaiseCommand(args);
        vm.ExecuteVMCommand(args);
        vm.PushUpdates();
        return await Flush();
    }

    public void DisposeVM(string vmId)
    {
        if (_viewModels.TryRemove(vmId, out var vm))
            vm.Dispose();
    }

    public void Dispose()
    {
        foreach (var vmId in _viewModels.Keys.ToList())
            DisposeVM(vmId);
    }

    /// <summary>A view model that the browser has requested.</summary>
    private BaseVM Find(string vmId)
    {
        return _viewModels.ContainsKey(vmId.Split('.')[0]) && (!vmId.Contains('.') || _viewModels.ContainsKey(vmId))
            ? Resolve(vmId)
            : throw new InvalidOperationException($"{vmId} has not been requested.");
    }

    /// <summary>
    /// The view model at that address: the root is built once per connection, and each child is
    /// asked of its parent every time, so a child the parent has replaced is the one found.
    /// </summary>
    private BaseVM Resolve(string vmId)
    {
        var parts = vmId.Split('.');
        BaseVM vm = null;
        for (var i = 0; i < parts.Length; i++)
        {
            var nameAndInstance = parts[i].Split('$', 2);
            var name = nameAndInstance[0];
            var instanceId = nameAndInstance.Length > 1 ? nameAndInstance[1] : null;
            var key = string.Join('.', parts.Take(i + 1));
            vm = i == 0
                ? _viewModels.GetOrAdd(key, _ => CreateInstanceByTypeName(name, instanceId) ?? throw new InvalidOperationException($"There is no view model {key}."))
                // A child with an instance id is built by its parent once (a dashboard makes a new widget each time it is asked) and then held.
                : (instanceId is null ? vm.GetSubVM(name) : _viewModels.TryGetValue(key, out var held) ? held : vm.GetSubVM(name, instanceId));
            if (vm is null)
                throw new InvalidOperationException($"There is no view model {key}.");
        }
        _viewModels.TryAdd(vmId, vm);
        return vm;
    }

    /// <summary>
    /// Takes the marked changes and queues their state in one step, so that a state taken earlier
    /// on another thread never goes out after a later one.
    /// </summary>
    private void Send(string vmId, BaseVM vm)
    {
        lock (_sendLock)
        {
            var changes = vm.TakeChanges();
            if (changes is null || changes.Count > 0)
                Enqueue(vmId, ViewModelJson.Serialize(vm, changes));
        }
    }

    private void Enqueue(string vmId, string json)
    {
        lock (_sendLock)
        {
            _sent++;
            _sending = _sending.ContinueWith(_ => _response(_connectionId, vmId, json)).Unwrap();
        }
    }

    /// <summary>Waits until everything queued is sent; answers how many answers the connection has been sent, so a
    /// client that has that many has them all, also those that background work sent during the call.</summary>
    private async Task<int> Flush()
    {
        Task sending;
        int sent;
        lock (_sendLock)
            (sending, sent) = (_sending, _sent);
        await sending;
        return sent;
    }
}
