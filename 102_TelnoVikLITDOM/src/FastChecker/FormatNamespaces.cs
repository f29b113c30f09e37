/*
 * Supplies one shared XmlNamespaceManager with the f, le and ft prefixes used by format XPath
 * queries such as the one in FormatDescription.
 */
namespace TelnoVik.LIT.DOM.FastChecker
{
    using System.Xml;

    public class FormatNamespaces
    {
        private static XmlNamespaceManager namespaceManager;

        public static XmlNamespaceManager NamespaceManager
        {
            get
            {
                // Built lazily on first access and reused by every later call. Queries that use a
                // prefix depend on it being registered here.
                if (namespaceManager == null)
                {
                    var xmlNamespaceManager = new XmlNamespaceManager(new NameTable());
                    xmlNamespaceManager.AddNamespace("f", "http://www.kontur-extern.ru/schema/форматы/реквизиты_налоговой_отчётности_3.0");
                    xmlNamespaceManager.AddNamespace("le", "http://www.kontur-extern.ru/schema/логическое_выражение");
                    xmlNamespaceManager.AddNamespace("ft", "http://www.kontur-extern.ru/schema/формат_ввода");
                    namespaceManager = xmlNamespaceManager;
                }
                return namespaceManager;
            }
        }
    }
}
