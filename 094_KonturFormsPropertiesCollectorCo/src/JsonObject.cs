/*
 * Gathers named values into a key/value map and renders them as a JSON-like object string through
 * JsonHelper. Equality and hashing depend only on the stored pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kontur.Forms.PropertiesCollector.Common.Interoperability
{
    public class JsonObject
    {
        private readonly bool ignoreNulls;
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();

        public JsonObject(bool ignoreNulls) => this.ignoreNulls = ignoreNulls;

        public void Add<T>(string key, T value)
        {
            // For a value type T the null test is always false, so only null references are
            // dropped.
            if (ignoreNulls && value == null)
                return;
            // The indexer replaces an existing key, so a repeated key keeps its last value.
            items[key] = value;
        }

        public override string ToString()
        {
            // The empty case returns "{}" without the inner spaces that non-empty output gets.
            if (items.Count == 0)
                return "{}";
            var builder = new StringBuilder();
            builder.Append("{ ");
            JsonHelper.WriteCommaSeparatedList(items.Select(item => JsonHelper.SerializeObject(item.Key) + " : " + JsonHelper.SerializeObject(item.Value)), builder);
            builder.Append(" }");
            return builder.ToString();
        }

        protected bool Equals(JsonObject other)
        {
            // Because the counts match, checking that each of our keys is in the other map is
            // enough to show both hold the same keys.
            if (items.Count != other.items.Count)
                return false;
            foreach (var pair in items)
                if (!other.items.ContainsKey(pair.Key) || !Equals(other.items[pair.Key], pair.Value))
                    return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match means a subclass instance never equals a plain JsonObject.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((JsonObject) obj);
        }

        /// <summary>
        /// Addition does not depend on order, so the dictionary's enumeration order does not change
        /// the hash.
        /// </summary>
        public override int GetHashCode() => items.Aggregate(0, (sum, cur) => sum + cur.GetHashCode());
    }
}
