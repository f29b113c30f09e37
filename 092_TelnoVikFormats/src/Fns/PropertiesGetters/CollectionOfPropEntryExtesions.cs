/*
 * Extension methods that add name/value pairs to a PropEntry collection while keeping keys unique.
 * The two conditional variants skip null (or empty) values and return whether they passed the pair
 * on to Add.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.Formats.Fns.PropertiesGetters
{
    public static class CollectionOfPropEntryExtesions
    {
        public static bool AddIfNotNull(this ICollection<PropEntry> source, string name, string value)
        {
            if (value == null)
                return false;
            source.Add(name, value);
            return true;
        }

        public static bool AddIfNotNullOrEmpty(this ICollection<PropEntry> source, string name, string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;
            source.Add(name, value);
            return true;
        }

        /// <summary>
        /// Finds the key by a linear scan with case-sensitive string equality. An existing entry
        /// keeps a non-empty value, so the first non-empty value for a key wins and a later value
        /// only fills an empty one.
        /// </summary>
        public static void Add(this ICollection<PropEntry> source, string name, string value)
        {
            var existing = source.FirstOrDefault(s => s.Key == name);
            if (ReferenceEquals(existing, null))
            {
                source.Add(new PropEntry(name, value));
                return;
            }
            if (string.IsNullOrEmpty(existing.Value))
                existing.Value = value;
        }
    }
}
