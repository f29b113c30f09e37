using System.Collections.Generic;

namespace Kontur.Metrika.Api.Producer.Monitoring;

/// <summary>
/// Thread-safe buffer of at most capacity items; a full buffer refuses new ones until drained.
/// </summary>
internal class BoundedBuffer<T>
{
    private readonly int capacity;
    private readonly object sync = new object();
    private List<T> items = new List<T>();

    public BoundedBuffer(int capacity)
    {
        this.capacity = capacity;
    }

    public bool TryAdd(T item)
    {
        lock (sync)
        {
            if (items.Count >= capacity)
                return false;
            items.Add(item);
            return true;
        }
    }

    /// <summary>
    /// Takes every buffered item out, oldest first.
    /// </summary>
    public T[] Drain()
    {
        lock (sync)
        {
            var drained = items.ToArray();
            items = new List<T>();
            return drained;
        }
    }
}
