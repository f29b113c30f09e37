/*
 * Maps each requisite name to every value added under it, in the order added, with all dictionary
 * access guarded by a single lock. A null name is ignored by Add and treated as absent by every
 * lookup.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.Formats.Fns.RequisiteReaders
{
    internal class RequisiteCache : IRequisiteCache
    {
        public RequisiteCache()
        {
            internalCache = new Dictionary<string, List<string>>();
        }

        public void Add(string requisiteName, string value)
        {
            if (requisiteName == null)
                return;
            lock (cacheLock)
            {
                if (!internalCache.ContainsKey(requisiteName))
                    internalCache.Add(requisiteName, new List<string>());
                internalCache[requisiteName].Add(value);
            }
        }

        public bool Contains(string requisiteName)
        {
            if (requisiteName == null)
                return false;
            lock (cacheLock)
                return internalCache.ContainsKey(requisiteName);
        }

        /// <summary>
        /// Returns the first value added, or null when the name is absent.
        /// </summary>
        public string GetValue(string requisiteName)
        {
            return GetValues(requisiteName).FirstOrDefault();
        }

        /// <summary>
        /// For a known name this is the cache's own list, not a copy, so later Adds show up in it.
        /// An unknown or null name gets a new empty list.
        /// </summary>
        public IList<string> GetValues(string requisiteName)
        {
            if (requisiteName == null)
                return new List<string>();
            lock (cacheLock)
                return internalCache.ContainsKey(requisiteName) ? internalCache[requisiteName] : new List<string>();
        }

        private readonly Dictionary<string, List<string>> internalCache;
        private readonly object cacheLock = new object();
    }
}
