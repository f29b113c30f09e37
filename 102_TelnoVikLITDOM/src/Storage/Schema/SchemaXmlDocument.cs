/*
 * XML document for a schema: it imports a deep copy of the given root element and creates every
 * element as a SchemaXmlElement, including those made during ImportNode, so schema nodes can carry
 * an index and a cached SchemaTreeNode.
 */
namespace TelnoVik.LIT.DOM.Storage.Schema
{
    using System.Xml;

    public class SchemaXmlDocument : XmlDocument
    {
        public SchemaXmlDocument(Schema parentSchema, XmlElement rootXmlElement)
        {
            ParentSchema = parentSchema;
            AppendChild(ImportNode(rootXmlElement, true));
        }

        public Schema ParentSchema { get; }

        public override XmlElement CreateElement(string prefix, string localName, string namespaceURI)
        {
            return new SchemaXmlElement(prefix, localName, namespaceURI, this);
        }
    }
}
