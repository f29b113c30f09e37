/*
 * Chainable adds that skip null values. AddIfNotNull throws on a duplicate key through Add, while
 * AddIfNotExists keeps the existing entry.
 */
using System.Collections.Generic;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class DictionaryExtensions
    {
        public static Dictionary<K, V> AddIfNotNull<K, V>(this Dictionary<K, V> dictionary, K key, V value)
        {
            if (value != null)
                dictionary.Add(key, value);
            return dictionary;
        }

        public static Dictionary<K, V> AddIfNotExists<K, V>(this Dictionary<K, V> dictionary, K key, V value)
        {
            if (value != null)
                dictionary.TryAdd(key, value);
            return dictionary;
        }
    }
}
