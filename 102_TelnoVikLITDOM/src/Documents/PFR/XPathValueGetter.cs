/*
 * Finds the first node an XPath selects below a parent, takes its trimmed text and parses it, so
 * callers read optional fields without null checks; only the date reader throws when a node is
 * missing.
 */
using System;
using System.Globalization;
using System.Xml;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    /// <summary>
    /// Reads values at an XPath below an element. A missing parent or node gives null (strings) or 0
    /// (numbers) instead of an exception.
    /// </summary>
    public class XPathValueGetter
    {
        private readonly XmlNamespaceManager xmlnsManager;

        public XPathValueGetter(XmlNamespaceManager xmlnsManager)
        {
            this.xmlnsManager = xmlnsManager;
        }

        public XmlNode SafeSelect(XmlNode parent, XPath path)
        {
            if (parent == null || path == null)
                return null;
            // A null manager is enough for paths built by XPath, whose local-name() steps need no
            // prefixes.
            return xmlnsManager == null ? parent.SelectSingleNode(path.ToString()) : parent.SelectSingleNode(path.ToString(), xmlnsManager);
        }

        public string SafeGetString(XmlNode parent, XPath path)
        {
            var node = SafeSelect(parent, path);
            return node?.InnerText.Trim();
        }

        public int SafeGetInt(XmlNode parent, XPath path)
        {
            // When parsing fails on null, empty or "12.5" text, TryParse leaves result at 0, so a
            // missing node and bad text both give 0.
            int.TryParse(SafeGetString(parent, path), NumberStyles.Integer, CultureInfo.InvariantCulture, out var result);
            return result;
        }

        public decimal SafeGetDecimal(XmlNode parent, XPath path)
        {
            // A decimal comma becomes a point, so "1234,56" gives 1234.56 under the invariant
            // culture.
            var value = SafeGetString(parent, path)?.Replace(',', '.');
            decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var result);
            return result;
        }

        /// <summary>Throws when the node is missing or holds no XML date-time.</summary>
        public DateTime GetXmlDateTime(XmlNode parent, XPath path)
        {
            var value = SafeGetString(parent, path);
            if (value == null)
                throw new FormatException("Узел " + path + " отсутствует");
            // RoundtripKind keeps the zone: "Z" gives a Utc kind, no zone gives Unspecified; bad
            // text throws FormatException.
            return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.RoundtripKind);
        }
    }
}
