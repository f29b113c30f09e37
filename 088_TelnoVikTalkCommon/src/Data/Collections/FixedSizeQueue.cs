/*
 * Keeps at most limit items in a concurrent queue and drops the oldest whenever an enqueue pushes
 * the count over the limit; with limit 2, enqueuing a, b, c leaves b, c.
 */
using System.Collections.Concurrent;

namespace TelnoVik.Talk.Common.Data.Collections;

public class FixedSizeQueue<T> where T : class
{
    public FixedSizeQueue(int limit)
    {
        _limit = limit;
    }

    public void Enqueue(T item)
    {
        _queue.Enqueue(item);
        while (_queue.Count > _limit)
            TryDequeue(out _);
    }

    public bool TryDequeue(out T? result)
    {
        return _queue.TryDequeue(out result);
    }

    public bool TryPeek(out T? result)
    {
        return _queue.TryPeek(out result);
    }

    private readonly int _limit;
    private readonly ConcurrentQueue<T> _queue = new();
}
