/*
 * Immutable holder of an XPath string and a WithSubtree flag that defaults to true.
 */
namespace TelnoVik.LIT.DOM
{
    public class XPathInfo
    {
        public XPathInfo(string xpath, bool withSubtree = true)
        {
            XPath = xpath;
            WithSubtree = withSubtree;
        }

        public string XPath { get; }
        public bool WithSubtree { get; }
    }
}
