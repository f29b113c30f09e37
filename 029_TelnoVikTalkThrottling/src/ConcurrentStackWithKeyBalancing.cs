/*
 * Holds items in one LIFO stack per string key and pops across keys in an order set by a shared
 * per-key counter. TryPop sorts a snapshot of the containers by counter value, ascending or
 * descending on request, then by when each top item was pushed, newest first, and takes the first
 * item it finds. It retires and removes any empty container it meets on the way, so Push retries
 * when its container was retired under it. A shared item count keeps TryPop looping until an item
 * is taken or none remain.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace TelnoVik.Talk.Throttling
{
    internal class ConcurrentStackWithKeyBalancing<T>
    {
        private readonly ThrottlingCounter _statistic;

        public ConcurrentStackWithKeyBalancing(ThrottlingCounter statistic)
        {
            _statistic = statistic;
        }

        public void Push(T item, string key)
        {
            var wait = new SpinWait();
            while (true)
            {
                // A container retired between GetOrAdd and TryPush refuses the item; spinning and
                // looking the key up again lets the retiring TryPop remove it, so GetOrAdd then
                // creates a fresh container.
                var stackContainer = _items.GetOrAdd(key, new StackContainer(key));
                if (stackContainer.TryPush(item))
                    break;
                wait.SpinOnce();
            }

            Interlocked.Increment(ref _count);
        }

        public bool TryPop(out T result, bool descPriority = false)
        {
            result = default!;
            // A pass that loses its item to another thread re-sorts a fresh snapshot; false is
            // returned only once the count reaches zero.
            while (_count > 0)
            {
                var stackContainers = _items.Values.ToList();

                IOrderedEnumerable<StackContainer> priorityStackContainers;

                // Example: counts A=3 and B=1 give B first when ascending and A first when
                // descending (the order TryExchange uses); with equal counts the container whose
                // top item was pushed last wins.
                if (descPriority)
                    priorityStackContainers = stackContainers
                                              .OrderByDescending(x => _statistic.GetStat(x.Key))
                                              .ThenByDescending(x => x.LastUpdateDate);
                else
                    priorityStackContainers = stackContainers
                                              .OrderBy(x => _statistic.GetStat(x.Key))
                                              .ThenByDescending(x => x.LastUpdateDate);


                foreach (var stackContainer in priorityStackContainers)
                {
                    if (stackContainer.IsRemoved)
                        continue;
                    if (stackContainer.TryPop(out var popItem))
                    {
                        result = popItem;
                        Interlocked.Decrement(ref _count);
                        return true;
                    }

                    // Retiring succeeds only when the container's count is exactly zero, so a push
                    // that already incremented keeps it alive; the key-and-value overload removes
                    // the entry only if it still maps to this container.
                    if (stackContainer.TrySetRemoved())
                        _items.TryRemove(new KeyValuePair<string, StackContainer>(stackContainer.Key, stackContainer));
                }
            }

            return false;
        }

        private readonly ConcurrentDictionary<string, StackContainer> _items = new ConcurrentDictionary<string, StackContainer>();
        private volatile int _count;

        private class StackContainer
        {
            public StackContainer(string key)
            {
                Key = key;
            }

            public string Key { get; init; }

            public bool IsRemoved => _count < 0;

            public bool TryPush(T element)
            {
                if (_count < 0)
                    return false;

                if (Interlocked.Increment(ref _count) > 0)
                {
                    // Each entry keeps the previous LastUpdateDate, so the field always holds the
                    // push time of the current top item: push A at t1 stores (0,A), push B at t2
                    // stores (t1,B), and popping B restores t1.
                    _stack.Push((LastUpdateDate, element));
                    LastUpdateDate = DateTime.UtcNow.Ticks;
                    return true;
                }

                return false;
            }

            public bool TryPop(out T item)
            {
                if (_stack.TryPop(out var tuple))
                {
                    item = tuple.Item2;
                    LastUpdateDate = tuple.Item1;
                    Interlocked.Decrement(ref _count);
                    return true;
                }

                item = default!;
                return false;
            }

            public bool TrySetRemoved()
                => Interlocked.CompareExchange(ref _count, int.MinValue, 0) == 0;

            private readonly ConcurrentStack<(long LastUpdateDate, T Anchor)> _stack = new ConcurrentStack<(long, T)>();
            private volatile int _count;
            public long LastUpdateDate;
        }
    }
}
