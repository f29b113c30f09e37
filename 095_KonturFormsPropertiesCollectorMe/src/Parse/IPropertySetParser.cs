/*
 * Turns a whole XML document into a parsed IPropertySet.
 */
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse
{
    internal interface IPropertySetParser
    {
        IPropertySet Parse(XDocument document);
    }
}
