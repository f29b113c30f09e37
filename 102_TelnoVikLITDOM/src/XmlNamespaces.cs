/*
 * Holds the namespace URIs used by the DOM's XML, plus a single XmlNamespaceManager that maps the
 * prefixes stat, data, format, sys and xsd to them for XPath queries.
 */
using System.Xml;

namespace TelnoVik.LIT.DOM
{
    public class XmlNamespaces
    {
        public const string DataSchema = "http://www.kontur-extern.ru/schema/dom/data";
        public const string FormatSchema = "http://www.kontur-extern.ru/schema/dom/format";
        public const string TypesSysSchema = "http://www.kontur-extern.ru/schema/dom/types/system";
        public const string StatisticsSchema = "http://www.kontur-extern.ru/schema/dom/statistics";
        public const string Xsd = "http://www.w3.org/2001/XMLSchema";

        /// <summary>
        /// Stays null until the NamespaceManager getter first runs.
        /// </summary>
        private static XmlNamespaceManager namespaceManager;

        public static XmlNamespaceManager NamespaceManager
        {
            get
            {
                // Built on first use and then reused, so every caller shares the same manager and
                // its mappings.
                if(namespaceManager == null)
                {
                    var xmlNamespaceManager = new XmlNamespaceManager(new NameTable());
                    xmlNamespaceManager.AddNamespace("stat", StatisticsSchema);
                    xmlNamespaceManager.AddNamespace("data", DataSchema);
                    xmlNamespaceManager.AddNamespace("format", FormatSchema);
                    xmlNamespaceManager.AddNamespace("sys", TypesSysSchema);
                    xmlNamespaceManager.AddNamespace("xsd", Xsd);
                    namespaceManager = xmlNamespaceManager;
                }
                return namespaceManager;
            }
        }
    }
}
