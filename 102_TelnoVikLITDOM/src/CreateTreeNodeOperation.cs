/*
 * Adds one child element under a data tree node, taking its name either directly or from a schema
 * node, and wraps the new element as ChildTreeNode; Undo removes that child. The description
 * records only the child's name. A replay through the XmlElement constructor therefore always
 * takes the by-name path, even when a schema node created the original child.
 */
using System;
using System.Xml;
using TelnoVik.LIT.DOM.Storage;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class CreateTreeNodeOperation : TreeNodeOperation
	{
		public CreateTreeNodeOperation(DataTreeNode treeNode, string childNodeName) : base(treeNode)
		{
			Initialize(childNodeName, null);
		}

		public CreateTreeNodeOperation(DataTreeNode treeNode, SchemaTreeNode childSchemaTreeNode) : base(treeNode)
		{
			Initialize(null, childSchemaTreeNode);
		}

		public CreateTreeNodeOperation(DataTree dataTree, XmlElement operationElement) : base(dataTree, operationElement)
		{
			Initialize(operationElement.GetAttribute("childName"), null);
		}

		public DataTreeNode ChildTreeNode { get; private set; }

		public override void Do()
		{
			// The name-taking constructors accept null, so the missing-input check happens here
			// rather than at construction.
			if (childSchemaTreeNode == null && childNodeName == null)
				throw new Exception("Необходимо указать имя ребенка или соответствующий узел схемы.");
			XmlElement childElement = null;
			// When a schema node is set it wins. It supplies the element name through DataNodeName
			// and is handed to the AppendChild overload that takes it. Virtual schema nodes are
			// refused.
			if (childSchemaTreeNode != null)
			{
				if (childSchemaTreeNode.Virtual)
					throw new Exception(string.Format("Попытка добавить в дерево данных '{0}' виртуальный узел '{1}'", DataXmlElement.treeNode.XPath, childSchemaTreeNode.GetAttribute("name")));
				childElement = DataXmlElement.OwnerDocument.CreateElement(childSchemaTreeNode.DataNodeName);
				DataXmlElement.AppendChild(childElement, childSchemaTreeNode);
			}
			else if (childNodeName != null)
			{
				childElement = DataXmlElement.OwnerDocument.CreateElement(childNodeName);
				DataXmlElement.AppendChild(childElement);
			}
			// The wrapper is built from the tree that owns the parent node.
			ChildTreeNode = DataTreeNode.CreateTreeNode(treeNode.DataTree, childElement);
		}

		/// <summary>
		/// Relies on ChildTreeNode, which only Do sets, so Undo before Do fails.
		/// </summary>
		public override void Undo()
		{
			ChildTreeNode.Remove();
		}

		protected override void FillXmlDescription(XmlElement xmlElement)
		{
			base.FillXmlDescription(xmlElement);
			// Only the created element's name is stored; the schema node used to create it is not.
			xmlElement.SetAttribute("childName", ChildTreeNode.Name);
		}

		private void Initialize(string childNodeName, SchemaTreeNode childSchemaTreeNode)
		{
			this.childNodeName = childNodeName;
			this.childSchemaTreeNode = childSchemaTreeNode;
		}

		private string childNodeName;

		private SchemaTreeNode childSchemaTreeNode;
	}
}
