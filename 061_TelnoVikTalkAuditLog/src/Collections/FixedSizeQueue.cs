/*
 * Keeps only the most recent items, up to a set limit, in a concurrent first-in-first-out queue
 * and drops the oldest when the limit is passed.
 */
using System.Collections.Concurrent;

namespace TelnoVik.Talk.AuditLog.Collections
{
    public class FixedSizeQueue<T>
        where T : class
    {
        public FixedSizeQueue(int limit)
        {
            _limit = limit;
        }

        public void Enqueue(T item)
        {
            _queue.Enqueue(item);
            // Removes items from the front, so with a limit of 3 a fourth enqueue drops the first
            // item added.
            while (_queue.Count > _limit)
                _queue.TryDequeue(out _);
        }

        public bool TryDequeue(out T? result)
        {
            return _queue.TryDequeue(out result);
        }

        public bool TryPeek(out T? result)
        {
            return _queue.TryPeek(out result);
        }

        /// <summary>
        /// The most items kept after each Enqueue, set once in the constructor.
        /// </summary>
        private readonly int _limit;
        private readonly ConcurrentQueue<T> _queue = new ConcurrentQueue<T>();
    }
}
