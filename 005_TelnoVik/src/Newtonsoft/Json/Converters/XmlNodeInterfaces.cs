/*
 * Describes an XML tree through interfaces so code can build and walk nodes without depending on
 * one concrete XML model. IXmlNode is the common base, IXmlDocumentFactory creates every kind of
 * node, and element, declaration and doctype nodes add their own members. Children and attributes
 * are both exposed as plain lists of IXmlNode.
 */
using System.Collections.Generic;
using System.Xml;

namespace Newtonsoft.Json.Converters
{
    internal interface IXmlDeclaration : IXmlNode
    {
        string Version { get; }
        string Encoding { get; set; }
        string Standalone { get; set; }
    }

    /// <summary>
    /// The factory is itself an IXmlNode, so the document node can both create nodes and serve as
    /// the root they are appended to.
    /// </summary>
    internal interface IXmlDocumentFactory : IXmlNode
    {
        IXmlNode CreateComment(string text);
        IXmlNode CreateTextNode(string text);
        IXmlNode CreateCDataSection(string data);
        IXmlNode CreateWhitespace(string text);
        IXmlNode CreateSignificantWhitespace(string text);
        IXmlNode CreateXmlDeclaration(string version, string encoding, string standalone);
        IXmlNode CreateXmlDocumentType(string name, string publicId, string systemId, string internalSubset);
        IXmlNode CreateProcessingInstruction(string target, string data);
        IXmlElement CreateElement(string elementName);
        /// <summary>
        /// The namespace-aware overloads take a qualified name plus a namespace URI; the shorter
        /// overloads take only a name.
        /// </summary>
        IXmlElement CreateElement(string qualifiedName, string namespaceUri);
        IXmlNode CreateAttribute(string name, string value);
        IXmlNode CreateAttribute(string qualifiedName, string namespaceUri, string value);
        IXmlElement DocumentElement { get; }
    }

    internal interface IXmlDocumentType : IXmlNode
    {
        string Name { get; }
        string System { get; }
        string Public { get; }
        string InternalSubset { get; }
    }

    internal interface IXmlElement : IXmlNode
    {
        void SetAttributeNode(IXmlNode attribute);
        string GetPrefixOfNamespace(string namespaceUri);
        bool IsEmpty { get; }
    }

    internal interface IXmlNode
    {
        /// <summary>
        /// NodeType reuses System.Xml.XmlNodeType, so callers can switch on the standard node kinds
        /// whatever implementation sits behind the interface.
        /// </summary>
        XmlNodeType NodeType { get; }
        string LocalName { get; }
        List<IXmlNode> ChildNodes { get; }
        List<IXmlNode> Attributes { get; }
        IXmlNode ParentNode { get; }
        string Value { get; set; }
        IXmlNode AppendChild(IXmlNode newChild);
        string NamespaceUri { get; }
        object WrappedNode { get; }
    }
}
