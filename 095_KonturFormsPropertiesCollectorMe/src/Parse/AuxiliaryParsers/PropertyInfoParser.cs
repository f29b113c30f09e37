/*
 * Parses a 'property' element into a PropertyInfo. The element needs a 'name' attribute and
 * exactly one child, which the operation factory turns into the property's operation. The match
 * must be either "/" (the default) or end with '*'; a '*' match always forces Cooldown mode. The
 * mode, allowNull and scenario attributes are optional and read leniently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers
{
    internal class PropertyInfoParser : IPropertyInfoParser
    {
        private readonly IOperationParserFactory operationFactory;

        public PropertyInfoParser(IOperationParserFactory operationFactory)
        {
            this.operationFactory = operationFactory;
        }

        public IPropertyInfo Parse(XElement element)
        {
            var name = element.Attribute("name")?.Value;
            if (name == null)
                throw new InvalidOperationException("Элемент 'property' должен иметь атрибут 'name'");
            
            // A property with no match is treated as the root "/".
            var match = element.Attribute("match")?.Value ?? "/";
            
            var description = element.Attribute("description")?.Value;

            if (element.Elements().Count() != 1)
                throw new InvalidOperationException("Элемент 'property' должен иметь одного ребенка");

            var addForScenarios = DefineScenarioList(element, "AddForScenario");

            // TryParse ignores case; a missing or unrecognised mode leaves the enum's default
            // value instead of throwing.
            Enum.TryParse(element.Attribute("mode")?.Value, true, out PropertyCollectingMode mode);

            var isMultipleMatch = match.EndsWith("*");
            if (mode == PropertyCollectingMode.Cooldown && !isMultipleMatch)
                throw new InvalidOperationException(
                    "Режим 'cooldown' допустим только для множественого match (оканчивающийся на '*') name = " + name);

            if (isMultipleMatch)
                mode = PropertyCollectingMode.Cooldown;
            else if (match != "/")
                throw new InvalidOperationException(
                    "Элемент 'property' должен иметь либо множественный match (оканчивающийся на '*'), " +
                    "либо корневой (равный '/'). (name = " + name + ")");

            var operation = operationFactory.Create(element.Elements().Single());
            // Only "true" in any case gives allowNull true; a missing attribute short-circuits to
            // null, so TryParse fails and leaves false.
            Boolean.TryParse(element.Attribute("allowNull")?.Value.ToLower(), out bool allowNull);
            return new PropertyInfo(name, operation, addForScenarios, description, mode, match, allowNull);
        }

        public bool IsSuitable(XElement element)
        {
            return element.Name.LocalName == "property" && element.Elements().Count() == 1;
        }

        /// <summary>
        /// Parses a '|'-separated attribute: "a||b" gives ["a","b"], a missing attribute gives an
        /// empty list, and a value with only separators or blanks, such as "|", throws.
        /// </summary>
        private static List<string> DefineScenarioList(XElement element, string attributeName)
        {
            var attributeValue = element.Attribute(attributeName)?.Value;
            var scenarios = attributeValue?.Split("|".ToCharArray())
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .ToList() ?? new List<string>();

            if (attributeValue != null && !scenarios.Any())
                throw new InvalidOperationException($"Attribute '{attributeName}' is value empty or invalid '{attributeValue}'");

            return scenarios;
        }
    }
}
