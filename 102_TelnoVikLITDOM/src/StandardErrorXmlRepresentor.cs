/*
 * Writes one error as an error element with description, level, type, id and tags attributes, then
 * has the factory's source writer fill in the error source inside that element.
 */
using System;
using System.Xml;

namespace TelnoVik.LIT.DOM
{
    public class StandardErrorXmlRepresentor : ErrorXmlRepresentor
    {
        public StandardErrorXmlRepresentor(XmlRepresentationFactory xmlRepresentationFactory)
            : base(xmlRepresentationFactory)
        {
        }

        public override void GetXmlRepresentation(Error error, XmlNode parentNode)
        {
            var xmlDocument = GetOwnerDocument(parentNode);
            var errorNode = xmlDocument.CreateElement("error");
            errorNode.SetAttribute("description", error.Description);
            errorNode.SetAttribute("level", error.Level.ToString());
            errorNode.SetAttribute("errorType", error.Type.ToString());
            errorNode.SetAttribute("id", error.Id);
            errorNode.SetAttribute("tags", error.Tags);
            // success is written only when true and justification only when non-empty, so a reader
            // must treat a missing attribute as false or empty.
            if (error.Success)
                errorNode.SetAttribute("success", "true");
            if (!String.IsNullOrEmpty(error.Justification))
                errorNode.SetAttribute("justification", error.Justification);
            // The element is attached to the parent first; the source is then written inside it.
            parentNode.AppendChild(errorNode);
            XmlRepresentationFactory.GetErrorSourceXmlRepresentor()
                .GetXmlRepresentation(error.Source, errorNode);
        }

        private XmlDocument GetOwnerDocument(XmlNode parentNode)
        {
            if (parentNode.NodeType == XmlNodeType.Document)
                return (XmlDocument)parentNode;
            return parentNode.OwnerDocument;
        }
    }
}
