/*
 * Turns the attribute shorthand on template usages into parameter child elements.
 */
using System.Linq;
using System.Xml.Linq;

using Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Templates
{
    internal class TemplateParametersModifier : IModifier
    {
        public void Modify(XElement root, XElement element)
        {
            foreach (var attribute in element.Attributes().Where(x => x.Name.LocalName != "name").ToList())
            {
                attribute.Remove();
                var parameter = new XElement("parameter",
                    new XAttribute("name", attribute.Name),
                    attribute.Value
                );
                element.Add(parameter);
            }
        }

        /// <summary>
        /// Declarations sit directly inside templates and are excluded, so only usages are
        /// converted.
        /// </summary>
        public bool IsSuitable(XElement element) =>
            element.Name.LocalName == "template" &&
            element.Parent?.Name.LocalName != "templates";
    }
}
