/*
 * XmlElement subclass that adds an Index used to order schema nodes and a field holding the
 * SchemaTreeNode cached for the element.
 */
namespace TelnoVik.LIT.DOM.Storage.Schema
{
    using System.Xml;

    public class SchemaXmlElement : XmlElement
    {
        public SchemaXmlElement(string prefix, string localName, string namespaceURI, System.Xml.XmlDocument doc)
            : base(prefix, localName, namespaceURI, doc)
        {
        }

        public int Index { get; set; }
        /// <summary>
        /// Null until SchemaTreeNode.CreateSchemaTreeNode first wraps this element.
        /// </summary>
        public SchemaTreeNode treeNode;
    }
}
