/*
 * Parses a template usage element into its name and a read-only list of its parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Templates
{
    internal class TemplateUsage
    {
        public readonly string Name;
        public readonly IReadOnlyList<TemplateParameter> Parameters;

        private TemplateUsage(string name, List<TemplateParameter> parameters) =>
            (Name, Parameters) = (name, parameters.AsReadOnly());

        public static TemplateUsage FromXElement(XElement element)
        {
            if (element.Name.LocalName != "template")
                throw new InvalidOperationException($"Ожидается элемент 'template' вместо '{element.Name.LocalName}'");

            var name = element.Attribute("name")?.Value;
            if (name == null)
                throw new InvalidOperationException($"У элемента 'template' должен быть атрибут 'name'");

            // Every child element must be a parameter, or TemplateParameter.FromXElement throws.
            // The list is in document order, which is the order Substitute applies the
            // replacements.
            var parameters = element.Elements().Select(TemplateParameter.FromXElement).ToList();
            return new TemplateUsage(name, parameters);
        }
    }
}
