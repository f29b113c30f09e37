/*
 * Rewrites the match path of any element that has one into a marked form that always begins with
 * '/@'. For property elements it also cuts the name down to the part after its last '}'.
 */
using System;
using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers
{
    internal class InnerPathSupportModifier : IModifier
    {
        public void Modify(XElement root, XElement element)
        {
            var matchAttribute = element.Attribute("match");
            var innerPath = matchAttribute.Value;

            var innerPathAnalogue = AddRootAndAttributeMarkers(innerPath);
            matchAttribute.SetValue(innerPathAnalogue);

            if (element.Name.LocalName == "property")
            {
                RemoveInstanceNumber(element);
            }
        }

        public bool IsSuitable(XElement element)
        {
            return element.Attribute("match") != null;
        }

        private static void RemoveInstanceNumber(XElement propertyElement)
        {
            var name = propertyElement.Attribute("name");
            var propertyName = name?.Value;

            // Example: name 'Section{2}/Field' becomes 'Field'. A name without '}', or a missing
            // name attribute, is left as it is.
            var lastOpenBrace = propertyName?.LastIndexOf("}", StringComparison.Ordinal) ?? -1;
            if (lastOpenBrace != -1)
            {
                var newValue = propertyName.Substring(lastOpenBrace + 1)
                    .Trim('/');
                name?.SetValue(newValue);
            }
        }

        private static string AddRootAndAttributeMarkers(string innerPath)
        {
            var lastSW = innerPath.LastIndexOf("*", StringComparison.Ordinal);
            if (lastSW < 0)
            {
                return "/@/@" + innerPath.Substring(1);
            }

            if (lastSW < innerPath.Length - 2)
            {
                var attributeReturns = innerPath.Insert(lastSW + 2, "@");
                return "/@" + attributeReturns;
            }

            return "/@" + innerPath;
        }
    }
}
