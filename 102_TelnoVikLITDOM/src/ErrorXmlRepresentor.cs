/*
 * Base for writers that append an error's XML form under a parent node, keeping the factory so
 * nested parts can get their writers.
 */
using System.Xml;

namespace TelnoVik.LIT.DOM
{
    public abstract class ErrorXmlRepresentor
    {
        public abstract void GetXmlRepresentation(Error error, XmlNode parentNode);

        public ErrorXmlRepresentor(XmlRepresentationFactory xmlRepresentationFactory)
        {
            XmlRepresentationFactory = xmlRepresentationFactory;
        }

        protected XmlRepresentationFactory XmlRepresentationFactory { get; }
    }
}
