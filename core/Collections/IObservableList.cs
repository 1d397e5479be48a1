using System.Collections.Specialized;

namespace ElviLor.Collections;

/// <summary>A list that reports its changes and can take several items at once.</summary>
public interface IObservableList<T> : IList<T>, INotifyCollectionChanged
{
    void AddRange(IEnumerable<T> items);
}
