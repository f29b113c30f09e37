/*
 * Creates the document element of a data tree's XML document as a tree operation. Do appends the
 * element, wraps it as RootNode and stamps the schema name when the tree has a schema.
 * FillXmlDescription records the element name so ApplyTransaction can rebuild the operation
 * through the XmlElement constructor. Undo always throws.
 */
using System.Xml;
using TelnoVik.LIT.DOM.Storage;

namespace TelnoVik.LIT.DOM
{
	internal class CreateRootOperation : DataTree.TreeOperation
	{
		public CreateRootOperation(DataTree dataTree, string childNodeName) : base(dataTree)
		{
			Initialize(childNodeName);
		}

		public CreateRootOperation(DataTree dataTree, XmlElement operationElement) : base(dataTree)
		{
			// Reads the name attribute of the node child written by FillXmlDescription.
			Initialize(((XmlElement)operationElement.SelectSingleNode("node")).GetAttribute("name"));
		}

		public DataTreeNode RootNode { get; private set; }

		public override void Do()
		{
			var xmlDocument = DataXmlDocument;
			var rootElement = (DataXmlElement)xmlDocument.CreateElement(childNodeName);
			xmlDocument.AppendChild(rootElement);
			RootNode = DataTreeNode.CreateTreeNode(DataTree, rootElement);
			var schema = DataTree.CorrespondingSchema;
			if(schema != null)
			{
				RootNode.PutAttribute("schema", schema.Name);
			}
		}

		public override void Undo()
		{
			throw new System.NotImplementedException("Создание корня невозможно откатить.");
		}

		protected override void FillXmlDescription(XmlElement xmlElement)
		{
			base.FillXmlDescription(xmlElement);
			var node = xmlElement.OwnerDocument.CreateElement("node");
			xmlElement.AppendChild(node);
			node.SetAttribute("name", RootNode.Name);
		}

		private void Initialize(string childNodeName)
		{
			this.childNodeName = childNodeName;
		}

		private string childNodeName;
	}
}
