/*
 * Removes one value from a dictionary of immutable arrays without locks, repeating a
 * compare-and-swap until its change lands or nothing is left to remove.
 */
using System.Collections.Concurrent;

using System.Collections.Immutable;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class ConcurrentDictionaryExtensions
    {
        public static void SafeRemove<TKey, TValue>(this ConcurrentDictionary<TKey, ImmutableArray<TValue>> concurrentDictionary, TKey key, TValue value)
        {
            while (true)
            {
                if (!concurrentDictionary.TryGetValue(key, out var observers) || !observers.Any())
                    break;

                var newObservers = observers.Remove(value);
                if (newObservers.Any())
                {
                    if (concurrentDictionary.TryUpdate(key, newObservers, observers))
                        break;

                    continue;
                }

                // Once the last value is gone, the key is dropped only if it still maps to the
                // array read above, so a concurrent add makes this fail and the loop retry.
                if (concurrentDictionary.TryRemove(new KeyValuePair<TKey, ImmutableArray<TValue>>(key, observers)))
                    break;
            }
        }
    }
}
