/*
 * Reads one format definition from an XML element. Its code, version and legacy code come from
 * attributes. Every реквизит or показатель element below f:definition becomes a ValueChecker keyed
 * by its код attribute. FastChecker uses Code and Version to pick a format and CheckUpNodes to
 * check values.
 */
namespace TelnoVik.LIT.DOM.FastChecker
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml;

    public class FormatDescription
    {
        public FormatDescription(XmlElement formatElement)
        {
            Code = formatElement.GetAttribute("code");
            Version = formatElement.GetAttribute("version");
            LegacyCode = formatElement.GetAttribute("legacyCode");
            CheckUpNodes = CreateCheckUpNodesCollection(formatElement);
        }

        [System.Obsolete("Нужно использовать CheckUpNodes")]
        public Hashtable CheckUpNodesCollection => new Hashtable(CheckUpNodes);

        internal Dictionary<string, ValueChecker> CheckUpNodes { get; }

        public string Code { get; }

        public string Version { get; }

        public string LegacyCode { get; }

        private static Dictionary<string, ValueChecker> CreateCheckUpNodesCollection(XmlElement formatElement)
        {
            var collection = new Dictionary<string, ValueChecker>();
            // The f prefix is resolved through FormatNamespaces, and '//' matches elements at any
            // depth below definition.
            XmlNodeList nodeList = formatElement.SelectNodes(
                "f:definition//f:реквизит | f:definition//f:показатель",
                FormatNamespaces.NamespaceManager);
            if (nodeList != null)
            {
                foreach (XmlElement xmlElement in nodeList)
                {
                    string attribute = xmlElement.GetAttribute("код");
                    // When several elements share a код, the first in document order wins and
                    // later ones are skipped.
                    if (!collection.ContainsKey(attribute))
                    {
                        collection.Add(attribute, new ValueChecker(xmlElement));
                    }
                }
            }

            return collection;
        }
    }
}
