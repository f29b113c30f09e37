/*
 * Base for operations on one data node, keeping the node and the root-relative XPath captured at
 * construction. The log writes that path into a child element named node, and the XML constructor
 * resolves the same path from the tree's root to find the node again.
 */
using System.Xml;

namespace TelnoVik.LIT.DOM
{
    public abstract class TreeNodeOperation : Operation
    {
        protected DataTreeNode treeNode;
        protected string xpath;

        public TreeNodeOperation(DataTreeNode treeNode)
        {
            this.treeNode = treeNode;
            xpath = treeNode.XPath;
        }

        public TreeNodeOperation(DataTree dataTree, XmlElement operationElement)
            : this(dataTree.RootNode.GetSingleNode(((XmlElement)operationElement.SelectSingleNode("node")).GetAttribute("xpath")))
        {
        }

        public DataTreeNode DataTreeNode => treeNode;

        protected Storage.DataXmlElement DataXmlElement => treeNode.dataXmlElement;

        protected override void FillXmlDescription(XmlElement xmlElement)
        {
            base.FillXmlDescription(xmlElement);

            var treeNodeXmlElement = xmlElement.OwnerDocument.CreateElement("node");
            xmlElement.AppendChild(treeNodeXmlElement);
            treeNodeXmlElement.SetAttribute("xpath", xpath);
        }
    }
}
