/*
 * Resolves the AddForScenario attribute of every property in the tree into an explicit
 * '|'-separated scenario list. Entries '+name' and '-name' extend the default scenario, plain
 * entries stand alone, and a missing attribute means 'default'. A first pass collects the default
 * extensions and each property's own set. A scenario used both plainly and with a sign then
 * throws. A second pass adds every extension to properties in default, except those they exclude
 * with '-'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers
{
    internal class ScenarioModifier : IModifier
    {
        public void Modify(XElement root, XElement root1)
        {
            var allDefaults = new HashSet<string>();
            var nonDefaultScenarios = new HashSet<string>();
            // Properties anywhere below the root are processed, at any nesting depth.
            var properties = root.Descendants().Where(x => x.Name.LocalName == "property").ToList();
            var propertiesScenarios = new Dictionary<XElement, HashSet<string>>();

            foreach (var property in properties)
            {
                propertiesScenarios.Add(property, new HashSet<string>());
                var addForScenario = property.Attribute("AddForScenario")?.Value ?? "default";
                var allScenarios = addForScenario.Split('|').ToList();
                foreach (var s in allScenarios)
                {
                    // '-name' declares name as a default extension, keeps a marker excluding this
                    // property from it, and puts the property in default.
                    if (s.StartsWith("-"))
                    {
                        var name = s.Substring(1);
                        allDefaults.Add(name);
                        propertiesScenarios[property].Add(s); // 'убираем' этот сценарий из default
                        propertiesScenarios[property].Add("default"); // добавляем общие сценарии с default
                    }
                    else if (s.StartsWith("+"))
                    {
                        // '+name' declares a default extension and puts the property in it only,
                        // not in default itself.
                        var name = s.Substring(1);
                        allDefaults.Add(name);
                        propertiesScenarios[property].Add(name);
                    }
                    else
                    {
                        nonDefaultScenarios.Add(s);
                        propertiesScenarios[property].Add(s);
                    }
                }
            }

            // Example: 'x' on one property and '+x' on another throws, naming 'x'.
            var impossibleNonDefaults = nonDefaultScenarios
                .Where(x => allDefaults.Contains(x))
                .ToArray();

            if (impossibleNonDefaults.Length != 0)
                throw new InvalidOperationException(
                    "Сценарий должен либо расширять default, либо определяться отдельно. Проблемные сценарии: " +
                    string.Join(", ", impossibleNonDefaults.Select(x => $"'{x}'")) + ".");

            foreach (var property in propertiesScenarios)
            {
                var element = property.Key;

                var scenarios = property.Value;
                // Example: with extensions s1 and s2, a property without the attribute gets
                // default, s1 and s2; one with '-s1' gets default and s2; one with '+s1' keeps
                // only s1. The '-' markers are dropped before writing back.
                if (scenarios.Contains("default"))
                {
                    scenarios.UnionWith(allDefaults.Where(x => !scenarios.Contains("-" + x)));
                }

                var newValue = string.Join("|", scenarios.Where(x => !x.StartsWith("-")));
                element.SetAttributeValue("AddForScenario", newValue);
            }
        }

        public bool IsSuitable(XElement element)
        {
            // Only a parentless element qualifies, so one call to Modify handles the properties of
            // the whole tree.
            return element.Parent == null;
        }
    }
}
