using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace TelnoVik.Talk.Common.Data.Collections;

/// <summary>
/// A set that threads may add to, remove from and enumerate at once; an item stands in it once.
/// </summary>
public class ConcurrentSet<T> : IEnumerable<T>
{
    public bool Add(T item) => _items.TryAdd(item, 0);

    public bool Remove(T item) => _items.TryRemove(item, out _);

    public IEnumerator<T> GetEnumerator() => _items.Keys.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    private readonly ConcurrentDictionary<T, byte> _items = new();
}
