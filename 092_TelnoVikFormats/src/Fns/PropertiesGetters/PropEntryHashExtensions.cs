/*
 * Adds a PropEntry to a HashSet only when its Value is not null, leaving duplicates to the set's
 * own equality.
 */
using System.Collections.Generic;

namespace TelnoVik.Formats.Fns.PropertiesGetters
{
    public static class PropEntryHashExtensions
    {
        public static void AddIfSignificant(this HashSet<PropEntry> hash, PropEntry entry)
        {
            if (entry.Value != null) 
                hash.Add(entry);
        }
    }
}
