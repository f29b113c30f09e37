/*
 * Extension helpers over sequences of IProperty. One copies the properties into a
 * NameValueCollection keyed by Key, and the other looks up a single value by key.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Kontur.Forms.PropertiesCollector.Common;

namespace Kontur.Forms.PropertiesCollector.BL.Trash
{
    internal static class EnumerableOfPropertiesExtensions
    {
        /// <summary>
        /// The indexer sets a value rather than adding one, so a later property with the same key
        /// replaces an earlier one. For example, a=1 then a=2 leaves a=2.
        /// </summary>
        public static NameValueCollection ToNameValueCollection(this IEnumerable<IProperty> listOfProperties)
        {
            var result = new NameValueCollection();
            foreach (var property in listOfProperties)
                result[property.Key] = property.Value;
            return result;
        }

        /// <summary>
        /// Returns the Value of the first property whose Key equals name by ordinal comparison.
        /// Returns null when nothing matches, or when the match's Value is null.
        /// </summary>
        public static string FindValue(this IEnumerable<IProperty> properties, string name)
        {
            return properties.FirstOrDefault(prop => prop.Key == name)?.Value;
        }
    }
}
