/*
 * Static builders for the element shapes the sugar modifiers emit: global, call, get and const
 * nodes, plus registration of a named variable in a variables block.
 */
using System.Linq;
using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers
{
    internal class ElementFactory
    {
        public static XElement CreateStringNull()
        {
            return new XElement("global",
                new XAttribute("name",
                    "stringNull"));
        }

        /// <summary>
        /// Produces &lt;call method
        /// mode=external&gt;&lt;parameters&gt;…&lt;/parameters&gt;target&lt;/call&gt;, with the
        /// target after the parameters block; an empty array gives an empty parameters element.
        /// </summary>
        public static XElement CreateCall(string method, XElement[] parameters, XElement target)
        {
            return new XElement("call",
                new XAttribute("method", method),
                new XAttribute("mode", "external"),
                new XElement("parameters", parameters.Cast<object>()),
                target);
        }

        public static XElement CreateGet(string source, XElement target)
        {
            return new XElement("get",
                new XAttribute("source", source),
                target);
        }

        public static XElement CreateConst(string value, string type)
        {
            return new XElement("const",
                new XAttribute("value", value),
                new XAttribute("type", type));
        }

        public static void AddVariable(XElement root, string variableName, XElement target)
        {
            // Uses the first variables element anywhere below root in document order, not only a
            // direct child. When none exists, one is appended as root's last child, so later
            // callers find and reuse it.
            var variables = root
                .Descendants()
                .FirstOrDefault(x => x.Name.LocalName == "variables");
            if (variables == null)
            {
                variables = new XElement("variables");
                root.Add(variables);
            }

            variables.Add(new XElement("variable",
                new XAttribute("name", variableName),
                target));
        }
    }
}
