/*
 * Replaces a data node's element text, saving the prior text in Do so Undo can restore it. The log
 * entry holds both texts; the XML constructor reads back only the new one.
 */
using System.Xml;

namespace TelnoVik.LIT.DOM
{
    public class PutInnerTextOperation : TreeNodeOperation
    {
        string oldValue;

        public PutInnerTextOperation(string value, DataTreeNode treeNode)
            : base(treeNode)
        {
            Initialize(value);
        }

        public PutInnerTextOperation(DataTree dataTree, XmlElement operationElement)
            : base(dataTree, operationElement)
        {
            Initialize(operationElement.GetAttribute("value"));
        }

        public string Value { get; private set; }

        public override void Do()
        {
            // Setting InnerText replaces all child nodes with one text node, so only the
            // concatenated text is kept, not the child structure.
            oldValue = DataXmlElement.InnerText;
            DataXmlElement.InnerText = Value;
        }

        public override void Undo()
        {
            DataXmlElement.InnerText = oldValue;
        }

        protected override void FillXmlDescription(XmlElement xmlElement)
        {
            base.FillXmlDescription(xmlElement);
            xmlElement.SetAttribute("value", Value);
            xmlElement.SetAttribute("oldValue", oldValue);
        }

        void Initialize(string value)
        {
            Value = value;
        }
    }
}
