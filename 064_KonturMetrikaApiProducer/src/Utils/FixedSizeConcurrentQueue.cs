/*
 * A concurrent queue trimmed from the front after each Enqueue through this class, so no more than
 * Limit items remain.
 */
using System.Collections.Concurrent;

namespace Kontur.Metrika.Api.Producer.Utils
{
    public class FixedSizeConcurrentQueue<T> : ConcurrentQueue<T>
    {
        public int Limit { get; }
        private readonly object lockObject = new object();

        public FixedSizeConcurrentQueue(int limit)
            => Limit = limit;

        public new void Enqueue(T obj)
        {
            base.Enqueue(obj);
            // The lock serializes trimming; with Limit 3 and a fourth item added, the oldest is
            // dequeued.
            lock (lockObject)
                while (Count > Limit && TryDequeue(out var _)) {}
        }
    }
}
