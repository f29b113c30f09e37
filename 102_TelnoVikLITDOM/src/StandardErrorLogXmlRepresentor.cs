/*
 * Writes an error log as one errors element under the given node, with a child for each error
 * written by the factory's error writer.
 */
using System.Xml;

namespace TelnoVik.LIT.DOM
{
    public class StandardErrorLogXmlRepresentor : ErrorLogXmlRepresentor
    {
        public StandardErrorLogXmlRepresentor(XmlRepresentationFactory xmlRepresentationFactory)
            : base(xmlRepresentationFactory)
        {
        }

        public override void GetXmlRepresentation(ErrorLog errorLog, XmlNode parentNode)
        {
            var xmlDocument = GetOwnerDocument(parentNode);
            var errorLogNode = xmlDocument.CreateElement("errors");
            parentNode.AppendChild(errorLogNode);
            foreach (Error error in errorLog)
                XmlRepresentationFactory.GetErrorXmlRepresentor()
                    .GetXmlRepresentation(error, errorLogNode);
        }

        /// <summary>
        /// A document node has no OwnerDocument, so a document serves as its own; any other node
        /// uses its owner document.
        /// </summary>
        private XmlDocument GetOwnerDocument(XmlNode parentNode)
        {
            if (parentNode.NodeType == XmlNodeType.Document)
                return (XmlDocument)parentNode;
            return parentNode.OwnerDocument;
        }
    }
}
