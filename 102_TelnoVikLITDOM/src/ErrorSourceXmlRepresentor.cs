/*
 * Base for writers that put an error source into XML, keeping the factory that created them. The
 * serializer variant hands the work to the error source's own Serialize, writing under the given
 * parent node.
 */
using System;
using System.Xml;

namespace TelnoVik.LIT.DOM
{
    [Serializable]
    public abstract class ErrorSourceXmlRepresentor
    {
        public abstract void GetXmlRepresentation(ErrorSource errorSource, XmlNode parentNode);

        public ErrorSourceXmlRepresentor(XmlRepresentationFactory xmlRepresentationFactory)
        {
            XmlRepresentationFactory = xmlRepresentationFactory;
        }

        protected XmlRepresentationFactory XmlRepresentationFactory { get; }
    }

    public class ErrorSourceXmlSerializer : ErrorSourceXmlRepresentor
    {
        public ErrorSourceXmlSerializer(XmlRepresentationFactory xmlRepresentationFactory)
            : base(xmlRepresentationFactory)
        {
        }

        public override void GetXmlRepresentation(ErrorSource errorSource, XmlNode parentNode)
        {
            // The cast requires parentNode to be an element; a document node would fail the cast.
            errorSource.Serialize((XmlElement)parentNode);
        }
    }
}
