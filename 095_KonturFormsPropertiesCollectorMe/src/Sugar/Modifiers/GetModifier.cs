/*
 * Hoists a source attribute, and a type attribute if present, from any non-get element onto a new
 * get wrapper that takes the element's place: <var name='x' source='Value' type='int'/> becomes
 * <get source='Value' type='int'><var name='x'/></get>.
 */
using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers
{
    internal class GetModifier : IModifier
    {
        public void Modify(XElement root, XElement element)
        {
            var sourceAttr = element.Attribute("source");
            var sourceValue = sourceAttr.Value;
            // Removing source before wrapping means the inner element no longer satisfies
            // IsSuitable, so it is not wrapped again.
            sourceAttr.Remove();
            var get = new XElement("get", new XAttribute("source", sourceValue));
            
            var typeAttr = element.Attribute("type");
            if (typeAttr != null)
            {
                get.Add(new XAttribute("type", typeAttr.Value));
                typeAttr.Remove();
            }

            get.Add(element);

            element.ReplaceWith(get);
        }

        public bool IsSuitable(XElement element)
        {
            return element.Name.LocalName != "get" && element.Attribute("source") != null;
        }
    }
}
