/*
 * Names a leaf var element that has a match path '__var_' plus FlashPath.Combine of match and
 * select. It then defines a variable of that name in the first variables block below root,
 * creating one at root's end if needed. The var keeps its match and select, and the variable
 * receives all of the var's attributes except name. Vars with equal match and select share the
 * first definition.
 */
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers
{
    internal class RawVarModifier : IModifier
    {
        public void Modify(XElement root, XElement varElement)
        {
            var match = varElement.Attribute("match").Value;
            var select = varElement.Attribute("select")?.Value;

            var variableName = "__var_" + FlashPath.Combine(match, select);
            varElement.Add(new XAttribute("name", variableName));

            var variablesBlock = root.Descendants().FirstOrDefault(x => x.Name.LocalName == "variables");
            if (variablesBlock == null)
            {
                variablesBlock = new XElement("variables");
                root.Add(variablesBlock);
            }

            var baseVariablesNames = variablesBlock.Elements()
                .Select(x => x.Attribute("name")?.Value);
            if (baseVariablesNames.Any(x => x == variableName))
                return;

            variablesBlock.Add(new XElement("variable",
                new XAttribute("name", variableName),
                varElement.Attributes().Where(x => x.Name.LocalName != "name")));
        }

        public bool IsSuitable(XElement element)
        {
            return element.Name.LocalName == "var" &&
                   element.Attribute("match") != null &&
                   !element.HasElements;
        }
    }
}
