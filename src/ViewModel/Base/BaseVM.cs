using System.ComponentModel;
using System.Linq.Expressions;
using ElviLor.Abstractions.Managers;
using ElviLor.Data.Directory;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Events;

namespace ElviLor.Web.ViewModel.Base;

/// <summary>
/// A screen's state on the server. Set and Changed mark properties changed; PushUpdates sends the
/// marked ones to the browser through the controller that holds the view model, and does nothing
/// while none holds it.
/// </summary>
public class BaseVM : ElviLor.ViewModel.Observable, IDisposable
{
    private readonly HashSet<string> _changed = new();
    private bool _allChanged;

    public BaseVM()
    {
    }

    protected BaseVM(string id)
    {
        InstanceId = id;
    }

    [Ignore, JsonIgnore]
    public string InstanceId { get; }

    public bool IsLoaded
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>Set by the controller that holds this view model: sends what is marked changed.</summary>
    internal Action<BaseVM> Pusher;

    public event EventHandler<ViewModelCommandEventArgs> OnCommand;

    public event EventHandler Disposed;

    protected override void OnPropertyChanged(string propertyName)
    {
        lock (_changed)
            _changed.Add(propertyName);
        base.OnPropertyChanged(propertyName);
    }

    /// <summary>Marks a property changed; <c>() =&gt; this</c> marks the whole view model.</summary>
    protected void Changed<T>(Expression<Func<T>> property)
    {
        var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
        if (body is MemberExpression member)
        {
            OnPropertyChanged(member.Member.Name);
            return;
        }
        lock (_changed)
            _allChanged = true;
        base.OnPropertyChanged(null);
    }

    /// <summary>The properties marked since the last call (null for all of them), then clears the marks.</summary>
    internal ICollection<string> TakeChanges()
    {
        lock (_changed)
        {
            var result = _allChanged ? null : _changed.ToList();
            _changed.Clear();
            _allChanged = false;
            return result;
        }
    }

    /// <summary>The engine's manager.</summary>
    protected static ICarbonManagerAdapter GetManager() => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager();

    protected static TAdapter GetManager<TAdapter>() where TAdapter : class => GetManager() as TAdapter;

    /// <summary>A new unit of work on the directory.</summary>
    protected static IDirectoryDbContext CurrentContext => GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext();

    public void PushUpdates()
    {
        Pusher?.Invoke(this);
    }

    public virtual Task PostLoad()
    {
        return Task.CompletedTask;
    }

    /// <summary>The view model held in one of this view model's properties, named by its class or by the property.</summary>
    public virtual BaseVM GetSubVM(string vmTypeName)
    {
        foreach (var property in GetType().GetProperties())
        {
            if (typeof(BaseVM).IsAssignableFrom(property.PropertyType) && property.GetIndexParameters().Length == 0
                && property.GetValue(this) is BaseVM vm && (vm.GetType().Name == vmTypeName || property.Name == vmTypeName))
                return vm;
        }
        return null;
    }

    public virtual BaseVM GetSubVM(string vmTypeName, string vmInstanceId)
    {
        return GetSubVM(vmTypeName);
    }

    public virtual void ExecuteVMCommand(ViewModelCommandEventArgs args)
    {
    }

    /// <summary>Raised by the runtime for the view model that the browser addressed.</summary>
    internal void RaiseCommand(ViewModelCommandEventArgs args)
    {
        OnCommand?.Invoke(this, args);
    }

    public virtual void Dispose()
    {
        Pusher = null;
        Disposed?.Invoke(this, EventArgs.Empty);
    }
}
