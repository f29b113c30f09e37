/*
 * Error source that points at a data tree node. Built from a node, it records the node's
 * description and XPath. It also builds a detached XML chain of node elements running from the
 * tree root down to that node, with name, optional index, schema description, lexeme and a
 * description child on each. Built from XML, it takes the first child element as that chain.
 * Serialization deep-imports the chain into the target document under the given element.
 */
using System;
using System.Xml;
using TelnoVik.LIT.DOM.Storage.Schema;

using TelnoVik.LIT.DOM.Helpers;

namespace TelnoVik.LIT.DOM
{
    [Serializable]
    public abstract class TreeNodeErrorSource : ErrorSource
    {
        /// <summary>
        /// Attribute name that is read from the schema io node and written unchanged onto each
        /// description element.
        /// </summary>
        private const string lexemeAttributeName = "lexeme";

        public TreeNodeErrorSource(XmlElement errorSourceElement)
        {
            // Only the chain is restored on this path; Description and XPathInDataTree are left
            // null.
            DataTreeNodeDescriptionElement = (XmlElement)errorSourceElement.SelectSingleNode("*");
        }

        public TreeNodeErrorSource(DataTreeNode dataTreeNode)
        {
            Description = dataTreeNode.Description;
            DataTreeNodeDescriptionElement = GetDataTreeNodeDescription(dataTreeNode);
            XPathInDataTree = dataTreeNode.XPath;
        }

        [Obsolete]
        public string Description { get; }

        public XmlElement DataTreeNodeDescriptionElement { get; }

        public string XPathInDataTree { get; }

        protected override void SerializeInternalData(XmlElement parentElement)
        {
            // The chain belongs to its own private XmlDocument, so it must be imported with a deep
            // copy before it can be appended into another document.
            var dataTreeNodeDescriptionRootNode = parentElement.OwnerDocument.ImportNode(DataTreeNodeDescriptionElement, true);
            parentElement.AppendChild(dataTreeNodeDescriptionRootNode);
        }

        private XmlElement GetDataTreeNodeDescription(DataTreeNode dataTreeNode)
        {
            var xmlDocument = new XmlDocument();
            XmlElement treeDescriptionRootElement = null;
            // Climbs from the node to the root and nests the previously built element inside each
            // new parent, so the result is rooted at the tree root. On the first pass
            // treeDescriptionRootElement is null and there is nothing to nest yet. For example,
            // root/a/b builds b, then a containing b, then root containing a.
            for (var currentTreeNode = dataTreeNode; currentTreeNode != null; currentTreeNode = currentTreeNode.Parent)
            {
                var parentDescriptionElement = CreateNodeDescription(currentTreeNode, xmlDocument);
                treeDescriptionRootElement.Do(desc => parentDescriptionElement.AppendChild(desc));
                treeDescriptionRootElement = parentDescriptionElement;
            }
            return treeDescriptionRootElement;
        }

        private XmlElement CreateNodeDescription(DataTreeNode dataTreeNode, XmlDocument ownerDocument)
        {
            var result = ownerDocument.CreateElement("node");
            AddNameAttribute(result, dataTreeNode);
            AddIndexAttribute(result, dataTreeNode);
            AddDescriptionAttribute(dataTreeNode, result);
            AddLexemeAttribute(dataTreeNode, result);
            AddDescriptionNode(dataTreeNode, result);
            return result;
        }

        private static void AddNameAttribute(XmlElement result, DataTreeNode dataTreeNode)
        {
            result.SetAttribute("name", dataTreeNode.Name);
        }

        private static void AddIndexAttribute(XmlElement result, DataTreeNode dataTreeNode)
        {
            // index is added only when the schema attribute multiple parses as true; a missing
            // schema node or any other value leaves it out.
            if (NodeIsMultiple(dataTreeNode))
                result.SetAttribute("index", dataTreeNode.GetTreeNodeNumber().ToString());
        }

        private static void AddDescriptionAttribute(DataTreeNode dataTreeNode, XmlElement xmlElement)
        {
            var description = GetDescriptionFromSchema(dataTreeNode);
            if (!string.IsNullOrEmpty(description))
                xmlElement.SetAttribute("description", description);
        }

        private static string GetDescriptionFromSchema(DataTreeNode dataTreeNode)
        {
            return dataTreeNode.CorrespondingSchemaTreeNode.Return(n => n.Description, string.Empty);
        }

        private static void AddDescriptionNode(DataTreeNode dataTreeNode, XmlElement result)
        {
            // description-path is a schema attribute naming a path under this data node. The
            // description child records the name and value of the node found there. It is skipped
            // when the attribute is empty or the path finds nothing.
            var descriptionPath = GetAttributeFromSchema(dataTreeNode, "description-path");
            if (descriptionPath == string.Empty)
                return;

            var frameNode = dataTreeNode.GetSingleNode(descriptionPath);
            if (frameNode == null)
                return;

            var descriptionElement = CreateChildElement(result, "description");
            descriptionElement.SetAttribute("name", frameNode.Name);
            descriptionElement.SetAttribute("value", frameNode.Value);
        }

        private static void AddLexemeAttribute(DataTreeNode dataTreeNode, XmlElement result)
        {
            // The lexeme is written only when the schema node, its io child and a non-empty lexeme
            // attribute all exist.
            dataTreeNode.CorrespondingSchemaTreeNode
                .Return(schemaTreeNode => schemaTreeNode.GetSingleNode("io"))
                .Return(ioNode => ioNode.GetAttribute(lexemeAttributeName))
                .If(attr => !string.IsNullOrEmpty(attr))
                .Do(attr => result.SetAttribute(lexemeAttributeName, attr));
        }

        private static bool NodeIsMultiple(DataTreeNode dataTreeNode)
        {
            // bool.TryParse ignores case, so "True" and "true" both count as multiple, while text
            // that does not parse counts as false.
            return dataTreeNode.CorrespondingSchemaTreeNode.Return(n => bool.TryParse(n.GetAttribute("multiple"), out var isMultiple) && isMultiple, false);
        }

        private static string GetAttributeFromSchema(DataTreeNode dataTreeNode, string attributeName)
        {
            return dataTreeNode.CorrespondingSchemaTreeNode.Return(n => n.GetAttribute(attributeName), string.Empty);
        }
    }
}
