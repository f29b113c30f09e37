/*
 * Keeps a source element of an unrecognized type as read, storing its type attribute and full
 * outer XML on top of what StringErrorSource reads.
 */
using System;
using System.Xml;

namespace TelnoVik.LIT.DOM
{
    [Serializable]
    public class UnknownErrorSource : StringErrorSource
    {
        public UnknownErrorSource(XmlElement errorSourceElement)
            : base(errorSourceElement)
        {
            Type = errorSourceElement.GetAttribute(typeAttributeName);
            OuterXml = errorSourceElement.OuterXml;
        }

        public string OuterXml { get; }
        public string Type { get; }
    }
}
