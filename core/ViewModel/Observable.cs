using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ElviLor.ViewModel;

/// <summary>
/// Keeps property values by name and raises PropertyChanged when one is set. The store is private,
/// so an Observable serialises as its public properties only.
/// </summary>
public class Observable : INotifyPropertyChanged
{
    private readonly Dictionary<string, object> _values = new();

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>The stored value when it is a <typeparamref name="T"/>, else the default.</summary>
    protected T Get<T>([CallerMemberName] string propertyName = null)
    {
        lock (_values)
            return _values.TryGetValue(propertyName, out var value) && value is T typed ? typed : default;
    }

    /// <summary>Stores the value; PropertyChanged is raised only when it differs from the stored one.</summary>
    protected void Set<T>(T value, [CallerMemberName] string propertyName = null)
    {
        lock (_values)
        {
            if (_values.TryGetValue(propertyName, out var old) && Equals(old, value))
                return;
            _values[propertyName] = value;
        }
        OnPropertyChanged(propertyName);
    }

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
