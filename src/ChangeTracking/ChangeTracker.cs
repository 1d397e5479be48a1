using System.Reflection;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ChangeTracking;

/// <summary>
/// Compares the values set on a view model with those it had at the last Reset. Nothing counts as
/// changed before the first Reset, or while recording is stopped, and the state that the base view
/// models of the runtime declare (notifications, the saving, add and load flags, commands) is no edit.
/// </summary>
public class ChangeTracker<TModel> where TModel : BaseVM
{
    private Dictionary<string, (PropertyInfo Property, object Value)> _baseline;
    private readonly Dictionary<string, object> _current = new();
    private bool _recording = true;

    public void Reset(TModel viewModel)
    {
        _baseline = new();
        _current.Clear();
        foreach (var property in viewModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0
                || property.DeclaringType?.Namespace == typeof(BaseVM).Namespace)
                continue;
            try
            {
                _baseline[property.Name] = (property, property.GetValue(viewModel));
            }
            catch (TargetInvocationException)
            {
            }
        }
    }

    public void Change(string propertyName, object newValue)
    {
        if (_recording && _baseline != null && propertyName != null && _baseline.ContainsKey(propertyName))
            _current[propertyName] = newValue;
    }

    public bool IsDirty => DirtyProperties.Any();

    public IEnumerable<ChangedProperty> DirtyProperties =>
        _current.Where(x => !Equals(x.Value, _baseline[x.Key].Value))
            .Select(x => new ChangedProperty(_baseline[x.Key].Property, _baseline[x.Key].Value, x.Value));

    public void Start() => _recording = true;

    public void Stop() => _recording = false;
}

/// <summary>A property whose value differs from the one it had at the last Reset.</summary>
public record ChangedProperty(PropertyInfo PropertyInfo, object OriginalValue, object CurrentValue);
