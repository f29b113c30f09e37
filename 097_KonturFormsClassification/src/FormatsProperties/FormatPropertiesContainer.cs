/*
 * Groups the four parsed sections of a formats-properties document (properties, conversions,
 * bindings and the remaining custom sets) behind read-only properties.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.FormsClassification.FormatsProperties
{
    public class FormatPropertiesContainer
    {
        public FormatPropertiesContainer(FormatPropertiesSet properties, PropertyConversionsSet conversions,
            FormatBindingsSet bindings, List<NamedSet> customSets)
        {
            Properties = properties;
            Conversions = conversions;
            Bindings = bindings;
            CustomSets = customSets;
        }

        public FormatPropertiesSet Properties { get; }

        public PropertyConversionsSet Conversions { get; }

        public FormatBindingsSet Bindings { get; }

        public List<NamedSet> CustomSets { get; }

        /// <summary>
        /// Returns the first custom set with exactly this name, or null when none matches.
        /// </summary>
        public NamedSet GetCustomSet(string name)
        {
            return CustomSets.FirstOrDefault(s => s.Name == name);
        }
    }
}
