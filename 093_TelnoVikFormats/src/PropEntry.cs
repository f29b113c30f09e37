using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace TelnoVik.Formats
{
    /// <summary>
    /// A named property of a document. Entries are told apart by key alone, so a set of entries holds
    /// one value a key (the value may be filled in later).
    /// </summary>
    [Serializable]
    public class PropEntry : IEquatable<PropEntry>
    {
        [Obsolete("serialization")]
        public PropEntry()
        {
        }

        public PropEntry(string key, string value)
        {
            Key = key;
            Value = value;
        }

        [XmlAttribute]
        public string Key { get; set; }

        [XmlAttribute]
        public string Value { get; set; }

        public bool Equals(PropEntry other) => !ReferenceEquals(other, null) && other.Key == Key;

        public override bool Equals(object obj) => Equals(obj as PropEntry);

        public override int GetHashCode() => Key == null ? 0 : Key.GetHashCode();

        public static bool operator ==(PropEntry left, PropEntry right) => ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);

        public static bool operator !=(PropEntry left, PropEntry right) => !(left == right);

        public override string ToString() => Key + "=" + Value;
    }

    /// <summary>
    /// Reads entries of a property list by key.
    /// </summary>
    public static class PropEntryExtender
    {
        public static bool Contains(this IEnumerable<PropEntry> entries, string key) => entries.Any(e => e.Key == key);

        /// <summary>Throws when there is no entry of the key.</summary>
        public static string GetValue(this IEnumerable<PropEntry> entries, string key)
        {
            var entry = entries.FirstOrDefault(e => e.Key == key);
            if (ReferenceEquals(entry, null))
                throw new KeyNotFoundException("Нет свойства '" + key + "'");
            return entry.Value;
        }

        /// <summary>
        /// Compares two property lists as sets of key and value pairs: order and repeats do not matter.
        /// </summary>
        public static bool SetEquals(this IEnumerable<PropEntry> entries, IEnumerable<PropEntry> other)
        {
            if (other == null)
                return false;
            var pairs = new HashSet<KeyValuePair<string, string>>(entries.Select(e => new KeyValuePair<string, string>(e.Key, e.Value)));
            return pairs.SetEquals(other.Select(e => new KeyValuePair<string, string>(e.Key, e.Value)));
        }

        /// <summary>A hash that agrees with SetEquals: order and repeats do not change it.</summary>
        public static int GetSetHashCode(this IEnumerable<PropEntry> entries) =>
            entries.Distinct().Aggregate(0, (h, p) => h ^ (p != null ? p.GetHashCode() : 0));

        /// <summary>Null when there is no entry of the key.</summary>
        public static string GetValueOrDefault(this IEnumerable<PropEntry> entries, string key) => entries.FirstOrDefault(e => e.Key == key)?.Value;
    }
}
