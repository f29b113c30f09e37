/*
 * Holds a named template declaration as serialized text and produces its content with ${name}
 * placeholders replaced by text substitution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Templates
{
    internal class TemplateDefinition
    {
        public readonly string Name;
        private readonly string body;

        private TemplateDefinition(string name, string body) =>
            (Name, this.body) = (name, body);

        /// <summary>
        /// Stores the whole element, template wrapper included, without formatting; Substitute
        /// parses it back and returns only the wrapper's child nodes.
        /// </summary>
        public static TemplateDefinition FromXElement(XElement element)
        {
            if (element.Name.LocalName != "template")
                throw new InvalidOperationException($"Ожидается элемент 'template' вместо '{element.Name.LocalName}'");

            var name = element.Attribute("name")?.Value;
            if (name == null)
                throw new InvalidOperationException($"У элемента 'template' должен быть атрибут 'name'");

            var body = element.ToString(SaveOptions.DisableFormatting);
            return new TemplateDefinition(name, body);
        }

        /// <summary>
        /// Replacement is textual and happens before parsing, so a value may carry markup, and a
        /// placeholder with no matching parameter stays literal. Parameters apply in order, so a
        /// value that contains "${b}" is itself replaced if parameter b comes later. Text that is
        /// not well-formed makes XDocument.Parse throw.
        /// </summary>
        public IEnumerable<XNode> Substitute(IEnumerable<TemplateParameter> parameters)
        {
            var resultBody = body;
            foreach (var parameter in parameters)
            {
                var key = "${" + parameter.Name + "}";
                resultBody = resultBody.Replace(key, parameter.Value);
            }
            var document = XDocument.Parse(resultBody);
            // The list snapshot allows removal during the loop; detaching each node from the
            // temporary document lets it be inserted elsewhere without a copy.
            foreach (var node in document.Root.Nodes().ToList())
            {
                node.Remove();
                yield return node;
            }
        }
    }
}
