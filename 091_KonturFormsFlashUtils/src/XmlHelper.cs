/*
 * Splits a possibly prefixed XML name at its last colon, e.g. "a:b:c" gives ("a:b", "c"), and a
 * name without a colon gives an empty prefix.
 */
namespace Kontur.Forms.Flash.Utils
{
    public static class XmlHelper
    {
        public static (string ns, string localName) SplitName(string prefixedOrLocalName)
        {
            var index = prefixedOrLocalName.LastIndexOf(':');
            if (index >= 0)
                return (prefixedOrLocalName.Substring(0, index), prefixedOrLocalName.Substring(index + 1));
            return (string.Empty, prefixedOrLocalName);
        }
    }
}
