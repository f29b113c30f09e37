/*
 * Applies, undoes and logs a change to one attribute of a data node; without an explicit name the
 * attribute is "value". Do captures the previous value, so Undo and the logged oldValue depend on
 * Do having run. The XML constructor rebuilds the operation from a log entry's name and value
 * attributes, with the node found by the base class.
 */
using System.Xml;

namespace TelnoVik.LIT.DOM
{
    public class PutAttributeOperation : TreeNodeOperation
    {
        string oldAttributeValue;

        public PutAttributeOperation(string attributeValue, string attributeName, DataTreeNode treeNode)
            : base(treeNode)
        {
            Initialize(attributeName, attributeValue);
        }

        public PutAttributeOperation(string attributeValue, DataTreeNode treeNode)
            : base(treeNode)
        {
            Initialize("value", attributeValue);
        }

        public PutAttributeOperation(DataTree dataTree, XmlElement operationElement)
            : base(dataTree, operationElement)
        {
            Initialize(operationElement.GetAttribute("name"), operationElement.GetAttribute("value"));
        }

        public string AttributeName { get; private set; }
        public string AttributeValue { get; private set; }

        public override void Do()
        {
            // Read through the wrapper and written straight to the element, so applying does not
            // create another operation.
            oldAttributeValue = treeNode.GetAttribute(AttributeName);
            DataXmlElement.SetAttribute(AttributeName, AttributeValue);
        }

        public override void Undo()
        {
            // Restoring goes through the node's PutAttribute, which wraps the old value in a new
            // PutAttributeOperation and runs it through DoOperation.
            DataTreeNode.PutAttribute(AttributeName, oldAttributeValue);
        }

        protected override void FillXmlDescription(XmlElement xmlElement)
        {
            base.FillXmlDescription(xmlElement);
            xmlElement.SetAttribute("name", AttributeName);
            xmlElement.SetAttribute("value", AttributeValue);
            xmlElement.SetAttribute("oldValue", oldAttributeValue);
        }

        void Initialize(string attributeName, string attributeValue)
        {
            AttributeValue = attributeValue;
            AttributeName = attributeName;
        }
    }
}
