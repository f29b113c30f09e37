/*
 * Keeps one key-balanced stack per priority value. TryPop scans priorities in Enum.GetValues
 * order, ascending by underlying value, so lower values are served first. TryExchange walks from
 * the highest value down to the caller's own and, on popping a waiter there (busiest key first),
 * pushes the new item in its place.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace TelnoVik.Talk.Throttling
{
    internal class PriorityConcurrentStack<TPriority, T>
        where TPriority : struct, Enum
    {
        private readonly TPriority[] _priorities;

        private readonly Dictionary<TPriority, ConcurrentStackWithKeyBalancing<T>> _stacks
            = new Dictionary<TPriority, ConcurrentStackWithKeyBalancing<T>>();

        public PriorityConcurrentStack(ThrottlingCounter statistic)
        {
            _priorities = Enum.GetValues<TPriority>();

            foreach (var priority in Enum.GetValues<TPriority>())
                _stacks[priority] = new ConcurrentStackWithKeyBalancing<T>(statistic);
        }

        public bool TryPop([MaybeNullWhen(false)] out T result)
        {
            foreach (TPriority priority in _priorities)
            {
                if (_stacks[priority].TryPop(out result!))
                    return true;
            }

            result = default;
            return false;
        }

        public void Push(T item, TPriority priority, string key)
        {
            _stacks[priority].Push(item, key);
        }

        public bool TryExchange(T item, TPriority priority, string key, out T result)
        {
            result = default!;
            // index > 0 skips the first value; with values 0, 1 and 2, a caller at 0 may evict
            // from 2 then 1, a caller at 1 only from 2, and a caller at 2 from none.
            for (int index = _priorities.Length - 1; index > 0; index--)
            {
                if (_priorities[index].Equals(priority))
                    return false;
                
                if (_stacks[_priorities[index]].TryPop(out result!, true))
                {
                    Push(item, priority, key);
                    return true;
                }
            }

            return false;
        }
    }
}
