/*
 * Turns a leaf property that has a match path into a reference to a shared raw variable. The
 * variable name is '__property_' plus FlashPath.Combine of match and select. The property gets a
 * var child with that name and its type. The variables block gets a variable built from the
 * property's remaining attributes, unless one with that name already exists. Afterwards match is
 * removed unless mode is 'cooldown', and select is always removed.
 */
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers
{
    internal class RawPropertyModifier : IModifier
    {
        public void Modify(XElement root, XElement propertyElement)
        {
            var matchAttr = propertyElement.Attribute("match");
            var selectAttr = propertyElement.Attribute("select");
            var modeAttr = propertyElement.Attribute("mode");

            // Runs before the attribute removals because the variable definition is built from the
            // property's attributes, including match and select.
            DefineRawVariableIfNonexistence(root, propertyElement, matchAttr, selectAttr);

            var isCooldown = modeAttr?.Value == "cooldown";
            if (!isCooldown)
                matchAttr.Remove();
            selectAttr?.Remove();
        }

        public bool IsSuitable(XElement element)
        {
            return element.Name.LocalName == "property" &&
                   element.Attribute("match") != null &&
                   !element.HasElements;
        }

        private static void DefineRawVariableIfNonexistence(XElement root,
            XElement propertyElement, XAttribute matchAttr, XAttribute selectAttr)
        {
            var match = matchAttr.Value;
            var select = selectAttr?.Value;
            var type = propertyElement.Attribute("type")?.Value;

            var variableName = "__property_" + FlashPath.Combine(match, select);

            // Adding this child makes HasElements true, so IsSuitable rejects the property
            // afterwards.
            propertyElement.Add(type == null
                ? new XElement("var", new XAttribute("name", variableName))
                : new XElement("var",
                    new XAttribute("name", variableName),
                    new XAttribute("type", type)));

            var variablesBlock = root.Descendants().FirstOrDefault(x => x.Name.LocalName == "variables");
            if (variablesBlock == null)
            {
                variablesBlock = new XElement("variables");
                root.Add(variablesBlock);
            }

            var baseVariablesNames = variablesBlock
                .Elements()
                .Select(x => x.Attribute("name")?.Value);
            // Properties with the same match and select share one variable: the first one's
            // attributes define it, and later ones only get the var reference.
            if (baseVariablesNames.Any(x => x == variableName))
                return;

            variablesBlock.Add(new XElement("variable",
                new XAttribute("name", variableName),
                propertyElement.Attributes().Where(x =>
                    x.Name.LocalName != "name" && x.Name.LocalName != "type")));
        }
    }
}
