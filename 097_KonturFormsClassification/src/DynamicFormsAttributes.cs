/*
 * A string attribute map that can fill itself lazily. Loader functions are queued, run only when a
 * looked-up key is missing, and their results are merged without overwriting existing entries.
 * Keys may carry versions as "key.vN", and versioned reads fall back from the requested version
 * down to the bare key. Plain Add keeps the first value for a key, while AddStrongly rejects
 * duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kontur.FormsClassification
{
    internal class DynamicFormsAttributes : Dictionary<string, string>, Attributes
    {
        /// <summary>
        /// Pending loaders, each run at most once, in queue order, under lockObject.
        /// </summary>
        private readonly Queue<Func<Dictionary<string, string>>> getPropertiesFuncs = new Queue<Func<Dictionary<string, string>>>();
        private readonly object lockObject = new object();

        /// <summary>
        /// Reads only entries already present and never runs the queued loaders.
        /// </summary>
        public string FindValue(string key)
        {
            if (!ContainsKey(key))
                return null;
            return base[key];
        }

        public new string this[string key]
        {
            get
            {
                lock (lockObject)
                {
                    if (ContainsKey(key))
                        return base[key];
                    // Loaders run one at a time until the key appears, so later loaders stay
                    // queued if an earlier one supplies the key.
                    while (!ContainsKey(key) && getPropertiesFuncs.Any())
                    {
                        // lock внешний, поэтому можно просто вытаскивать элемент (выдаст исключение, если нет)
                        var getPropertiesFunc = getPropertiesFuncs.Dequeue();
                        var properties = getPropertiesFunc();
                        if (properties != null)
                            foreach (var item in properties)
                                Add(item.Key, item.Value);
                    }
                    if (!ContainsKey(key))
                        return null;
                    return base[key];
                }
            }
            // The setter writes directly, outside the lock.
            set => base[key] = value;
        }

        public string this[string key, int version]
        {
            get
            {
                var attributeValue = (string)null;
                // For key "x" and version 2 this tries "x.v2", then "x.v1", then "x"; the first
                // key already present wins, and no loaders run.
                foreach (var exactKey in GetExactKeys(key, version))
                    if (ContainsKey(exactKey))
                    {
                        attributeValue = this[exactKey];
                        break;
                    }
                return attributeValue;
            }
            set
            {
                var attributeFullName = version == 0 ? key : Combine(key, version);
                base[attributeFullName] = value;
            }
        }

        public string FindExactVersionValue(string key, int version)
        {
            // Unlike the versioned getter, this looks up one exact name through the lazy indexer,
            // so it can trigger loaders.
            return this[version == 0 ? key : Combine(key, version)];
        }

        public static Attributes FromDictionary(IReadOnlyDictionary<string, string> properties)
        {
            var result = new DynamicFormsAttributes();
            if (properties != null)
                foreach (var pair in properties)
                    result.Add(pair.Key, pair.Value);
            return result;
        }

        public new void Add(string key, string value)
        {
            // Duplicate keys are ignored and the first value is kept, so loader results never
            // replace existing values.
            if (!ContainsKey(key))
                base.Add(key, value);
        }

        public void AddStrongly(string key, string value)
        {
            try
            {
                base.Add(key, value);
            }
            catch (ArgumentException)
            {
                throw new ArgumentException($"Элемент с ключом '{key}' уже был добавлен. Значение: '{value}'.");
            }
        }

        public void AddRangeLazy(Func<Dictionary<string, string>> getPropertiesFunc)
        {
            lock (lockObject)
                getPropertiesFuncs.Enqueue(getPropertiesFunc);
        }

        private static IEnumerable<string> GetExactKeys(string key, int version)
        {
            // Version 0 yields only the bare key; a negative version makes Enumerable.Range throw
            // when the sequence is enumerated.
            var versions = Enumerable.Range(1, version)
                                     .Reverse();
            foreach (var v in versions)
                yield return Combine(key, v);
            yield return key;
        }

        private static string Combine(string key, int version)
        {
            return $"{key}.v{version}";
        }
    }
}
