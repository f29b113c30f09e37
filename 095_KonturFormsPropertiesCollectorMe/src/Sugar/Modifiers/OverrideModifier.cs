/*
 * Collects, for each named element kind under a math element, every occurrence not placed inside a
 * choose, settles duplicate names, and re-appends the survivors to the matching block among math's
 * direct children. Variables go to variables and properties to properties, while classification,
 * regex and function calls all share calls. The passes run one kind at a time. Each pass detaches
 * its elements before regrouping them, including ones already inside the target block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers
{
    internal class OverrideModifier : IModifier
    {
        public void Modify(XElement root, XElement math)
        {
            ApplyOverrides(math, "variable", "variables");
            ApplyOverrides(math, "property", "properties", allowSameNames: true);
            ApplyOverrides(math, "classificationCall", "calls");
            ApplyOverrides(math, "regexCall", "calls");
            ApplyOverrides(math, "functionCall", "calls");
        }

        public bool IsSuitable(XElement element)
        {
            return element.Name.LocalName == "math";
        }

        private static void ApplyOverrides(
            XElement math,
            string elementLocalName,
            string blockLocalName,
            bool allowSameNames = false)
        {
            // Maps each name to the elements kept for it.
            var overrideExperiments = new Dictionary<string, List<XElement>>();

            var overrides = math.Descendants()
                .Where(d => d.Name.LocalName == elementLocalName && !PropertiesScopesParser.IsPropertyInsideChoose(d))
                .ToList();

            foreach (var ov in overrides)
            {
                // Every matched element is detached whether or not it survives, so elements that
                // are not kept are dropped from the tree.
                ov.Remove();

                var name = ov.Attribute("name")?.Value;

                if (name == null)
                    throw new InvalidOperationException(
                        $"Ожидается, что элемент '{elementLocalName}' имеет атрибут 'name'");

                // The first element of a name is kept, and a later one with
                // accessModifier='override' replaces everything kept so far. Without that
                // attribute, duplicates are appended when allowSameNames is set (properties only)
                // and throw otherwise. Example: variable x, then variable x with override, leaves
                // only the second; two plain variables x throw.
                if (!overrideExperiments.ContainsKey(name))
                {
                    overrideExperiments[name] = new List<XElement> { ov };
                }
                else if (ov.Attribute("accessModifier")?.Value == "override")
                {
                    overrideExperiments[name] = new List<XElement> { ov };
                }
                else if (allowSameNames)
                {
                    overrideExperiments[name]
                        .Add(ov);
                }
                else
                {
                    throw new InvalidOperationException(
                        $"Для того, чтобы переопределить элемент '{ov.Name.LocalName}'" +
                        $" с именем '{name}', нужно задать ему атрибут accessModifier равный override");
                }
            }

            // When nothing is collected, no block is created.
            if (overrideExperiments.Count == 0)
                return;

            var variables = math.Elements()
                .FirstOrDefault(e => e.Name.LocalName == blockLocalName);
            if (variables == null)
            {
                variables = new XElement(blockLocalName);
                math.Add(variables);
            }

            // Adding the collection of lists inserts their elements one by one, because LINQ to
            // XML flattens nested sequences passed to Add.
            variables.Add(overrideExperiments.Values);
        }
    }
}
