// TelnoVik.LIT.KELite.Core.Metrics.DCs: the variables of the metric events of docflows, gathered from several sources.
using System;
using System.Collections.Generic;

namespace TelnoVik.LIT.KELite.Core.Metrics.DCs
{
    public interface IDictionaryTools
    {
        /// <summary>One dictionary of all the entries; where a key stands in several, the last one's value is kept.</summary>
        IDictionary<TKey, TValue> Merge<TKey, TValue>(IEnumerable<IDictionary<TKey, TValue>> dictionaries);
    }

    public class DictionaryTools : IDictionaryTools
    {
        public IDictionary<TKey, TValue> Merge<TKey, TValue>(IEnumerable<IDictionary<TKey, TValue>> dictionaries)
        {
            if (dictionaries == null) throw new ArgumentNullException(nameof(dictionaries));
            var merged = new Dictionary<TKey, TValue>();
            foreach (var dictionary in dictionaries)
                if (dictionary != null)
                    foreach (var entry in dictionary)
                        merged[entry.Key] = entry.Value;
            return merged;
        }
    }
}
