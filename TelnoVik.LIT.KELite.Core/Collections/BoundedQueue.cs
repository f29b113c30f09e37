// TelnoVik.LIT.KELite.Core.Collections: a queue of limited length for the items that wait to be sent.
using System.Collections.Generic;

namespace TelnoVik.LIT.KELite.Core.Collections
{
    /// <summary>When full, a new item pushes out the oldest one; safe to use from several threads.</summary>
    public class BoundedQueue<T>
    {
        private readonly Queue<T> items = new Queue<T>();
        private readonly int capacity;

        public BoundedQueue(int capacity)
        {
            this.capacity = capacity;
        }

        public void Enqueue(T item)
        {
            lock (items)
            {
                if (items.Count == capacity) items.Dequeue();
                items.Enqueue(item);
            }
        }

        /// <summary>Takes every item, oldest first.</summary>
        public List<T> DequeueAll()
        {
            lock (items)
            {
                var all = new List<T>(items);
                items.Clear();
                return all;
            }
        }

        /// <summary>Puts items taken out back in front of the ones queued since, as far as the room allows.</summary>
        public void ReturnToFront(IReadOnlyCollection<T> returned)
        {
            lock (items)
            {
                var newer = new List<T>(items);
                items.Clear();
                foreach (var item in returned)
                    Enqueue(item);
                foreach (var item in newer)
                    Enqueue(item);
            }
        }
    }
}
