/*
 * Keeps each value with its expiry time in a concurrent dictionary, and an entry stops counting as
 * present once that time has passed. Expired entries are dropped lazily: only ContainsKey removes
 * them, and the indexer and Add reach it on every lookup.
 */
using System.Collections.Concurrent;

namespace ElviLor.Collections;

/// <summary>A thread-safe dictionary whose entries expire a fixed time after they were last set.</summary>
public class ExpiringDictionary<TKey, TValue>
{
    private readonly ConcurrentDictionary<TKey, (TValue Value, DateTime Expires)> _items = new();
    private readonly TimeSpan _timeToLive;

    public ExpiringDictionary(TimeSpan timeToLive)
    {
        _timeToLive = timeToLive;
    }

    public bool ContainsKey(TKey key)
    {
        if (!_items.TryGetValue(key, out var item)) return false;
        if (item.Expires > DateTime.UtcNow) return true;
        _items.TryRemove(key, out _);
        return false;
    }

    public TValue this[TKey key]
    {
        get => ContainsKey(key) ? _items[key].Value : throw new KeyNotFoundException(key?.ToString());
        set => _items[key] = (value, DateTime.UtcNow + _timeToLive);
    }

    public void Add(TKey key, TValue value)
    {
        // ContainsKey runs first, so an expired entry under this key is removed and TryAdd can
        // reuse the key instead of throwing.
        if (ContainsKey(key) || !_items.TryAdd(key, (value, DateTime.UtcNow + _timeToLive)))
            throw new ArgumentException("An item with the same key has already been added.", nameof(key));
    }

    public bool Remove(TKey key) => _items.TryRemove(key, out _);
}
