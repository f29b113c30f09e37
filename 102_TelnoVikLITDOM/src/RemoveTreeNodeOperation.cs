/*
 * Detaches a data node's element from the tree and can put it back in the same place. Do remembers
 * the parent and next sibling as nodes for Undo and as root-relative XPath strings for the log.
 * Undo reinserts the same element object the base class holds.
 */
using System.Xml;

namespace TelnoVik.LIT.DOM
{
    public class RemoveTreeNodeOperation : TreeNodeOperation
    {
        DataTreeNode parentTreeNode;
        DataTreeNode nextSiblingTreeNode;

        string parentTreeNodeXPath;
        string nextSiblingTreeNodeXPath;

        public RemoveTreeNodeOperation(DataTreeNode treeNode)
            : base(treeNode)
        {
        }

        public RemoveTreeNodeOperation(DataTree dataTree, XmlElement operationElement)
            : base(dataTree, operationElement)
        {
        }

        public override void Do()
        {
            // Parent and next sibling are read before the removal, while the element is still
            // linked.
            parentTreeNode = treeNode.Parent;
            nextSiblingTreeNode = treeNode.GetNextSibling();
            if (parentTreeNode != null)
                parentTreeNodeXPath = parentTreeNode.XPath;
            if (nextSiblingTreeNode != null)
                nextSiblingTreeNodeXPath = nextSiblingTreeNode.XPath;

            DataXmlElement.Remove();
        }

        public override void Undo()
        {
            // A null next sibling makes AttachChildNode append at the end, the removed node's
            // former place; a null parent means the node was the document root.
            if (parentTreeNode != null)
                parentTreeNode.AttachChildNode(DataTreeNode, nextSiblingTreeNode);
            else
                DataTreeNode.AttachAsRootNode();
        }

        protected override void FillXmlDescription(XmlElement xmlElement)
        {
            base.FillXmlDescription(xmlElement);
            xmlElement.SetAttribute("parent", parentTreeNodeXPath);
            if (nextSiblingTreeNode != null)
                xmlElement.SetAttribute("nextSibling", nextSiblingTreeNodeXPath);
        }
    }
}
