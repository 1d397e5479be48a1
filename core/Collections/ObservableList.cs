using System.Collections.ObjectModel;

namespace ElviLor.Collections;

/// <summary>An observable collection that can take several items at once.</summary>
public class ObservableList<T> : ObservableCollection<T>, IObservableList<T>
{
    public void AddRange(IEnumerable<T> items)
    {
        foreach (var item in items)
            Add(item);
    }
}
