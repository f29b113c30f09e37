/*
 * Format binding whose condition is replaced, after the base constructor runs, by a
 * GroupFormatBindingCondition read from the same XML element.
 */
using System.Xml;
using Kontur.FormsClassification.Core.FormatsProperties;

namespace Kontur.FormsClassification.FormatsProperties
{
    public class GroupFormatBinding : FormatBinding
    {
        public GroupFormatBinding(XmlElement element)
            : base(element)
        {
            condition = new GroupFormatBindingCondition(element);
        }
    }
}
