/*
 * Checks one value against a format-description element. The constructor records the element's
 * path, built from the names of enclosing блок and фрагмент elements, and picks up a fixed value,
 * a split structure and a type element when they are present. CheckValue applies only one of
 * these, in the order type, fixed value, structure, and returns an empty list when none is
 * present. Mismatches found by this class are reported as CheckResult entries at Error level.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using TelnoVik.LIT.DOM.Types.System;

namespace TelnoVik.LIT.DOM.FastChecker
{
    internal class ValueChecker
    {
        private readonly BaseType baseType;
        private readonly string formatValue;

        private readonly bool hasValue = false;
        private readonly bool hasStructure = false;
        private readonly XmlElement structureElement;

        public ValueChecker(XmlElement checkUpElement)
        {
            NodePath = GetNodePath(checkUpElement);

            if (checkUpElement.SelectNodes("f:value", FormatNamespaces.NamespaceManager).Count != 0)
            {
                hasValue = true;
                formatValue = checkUpElement.SelectSingleNode("f:value", FormatNamespaces.NamespaceManager).InnerText;
            }
            if (checkUpElement.SelectNodes("f:structure", FormatNamespaces.NamespaceManager).Count != 0)
            {
                hasStructure = true;
                structureElement = (XmlElement) checkUpElement.SelectSingleNode("f:structure", FormatNamespaces.NamespaceManager);
            }
            if (checkUpElement.SelectNodes("ft:*", FormatNamespaces.NamespaceManager).Count != 0)
            {
                var typeElement = checkUpElement.SelectSingleNode("ft:*", FormatNamespaces.NamespaceManager);
                // Only the first ft: child is used, and its type object is taken from the shared
                // CheckUpTypesCollection.
                baseType = CheckUpTypesCollection.Instance.GetItem(new TypeDescription(typeElement));
            }
        }

        public string NodePath { get; }

        public List<CheckResult> CheckValue(string value)
        {
            // A type element outranks f:value and f:structure, so an element that has several is
            // checked by type only.
            if (baseType != null)
                return baseType.Check(value);
            if (hasValue)
                return CheckFormatValue(value);
            if (hasStructure)
                return CheckStructure(value);
            return new List<CheckResult>();
        }

        private static string GetNodePath(XmlElement checkUpElement)
        {
            // Example: element x inside фрагмент F inside блок B gives /B/F/x; ancestors with any
            // other name add nothing.
            var nodePath = "/" + checkUpElement.GetAttribute("name");

            var parentElement = (XmlElement) checkUpElement.SelectSingleNode("parent::*");
            while (parentElement != null)
            {
                if (parentElement.Name == "блок" || parentElement.Name == "фрагмент")
                    nodePath = "/" + parentElement.GetAttribute("name") + nodePath;
                parentElement = (XmlElement) parentElement.SelectSingleNode("parent::*");
            }
            return nodePath;
        }

        private List<CheckResult> CheckFormatValue(string value)
        {
            var checkResults = new List<CheckResult>();
            // Exact, case-sensitive ordinal comparison; e.g. a format value of 01 rejects 1.
            if (formatValue != value)
                checkResults.Add(new CheckResult("Значение не соответствует формату", value, ErrorLevel.Error));
            return checkResults;
        }

        private List<CheckResult> CheckStructure(string value)
        {
            var checkResults = new List<CheckResult>();
            // Each character of the attribute is a separator. A missing attribute reads as empty,
            // which gives no separators, and Split then splits on whitespace.
            char[] separator = structureElement.GetAttribute("separator").ToCharArray();
            string[] splitted = value.Split(separator);
            XmlNodeList fields = structureElement.SelectNodes("f:field", FormatNamespaces.NamespaceManager);
            // The piece count must equal the field count; e.g. "a;b" against three fields gives
            // one error and no per-field checks run. Otherwise each piece is checked in order by
            // its field's type.
            if (splitted.Length == fields.Count)
            {
                for (int i = 0; i < fields.Count; i++)
                {
                    var typeElement = fields[i].SelectSingleNode("ft:*", FormatNamespaces.NamespaceManager);
                    checkResults.AddRange(CheckUpTypesCollection.Instance.GetItem(new TypeDescription(typeElement)).Check(splitted[i]));
                }
            }
            else
                checkResults.Add(new CheckResult("Значение не соответствует формату", value, ErrorLevel.Error));
            return checkResults;
        }
    }
}
