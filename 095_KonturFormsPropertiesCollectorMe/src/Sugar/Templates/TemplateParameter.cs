/*
 * Reads one parameter element into a name and a value string ready for textual insertion into a
 * template body.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Templates
{
    internal class TemplateParameter
    {
        public readonly string Name;
        public readonly string Value;

        private TemplateParameter(string name, string value) =>
            (Name, Value) = (name, value);

        public static TemplateParameter FromXElement(XElement element)
        {
            if (element.Name.LocalName != "parameter")
                throw new InvalidOperationException($"Ожидается элемент 'parameter' вместо '{element.Name.LocalName}'");

            var name = element.Attribute("name")?.Value;
            if (name == null)
                throw new InvalidOperationException($"У элемента 'parameter' должен быть атрибут 'name'");

            // Serializes the element's inner content. Text nodes come out XML-escaped and also get
            // double quotes turned into &quot;, so a value can sit inside an attribute; for
            // example, text a"b becomes a&quot;b. Child elements stay markup.
            var value = string.Concat(element.Nodes().Select(x => x is XText ? Escape(x.ToString()) : x.ToString()));
            return new TemplateParameter(name, value);
        }

        private static string Escape(string str) =>
            str.Replace("\"", "&quot;");
    }
}
