/*
 * Extends XmlElement with a link to a schema element, a 1-based ordinal among adjacent same-named
 * siblings, and insertion that follows schema order. CreateCorrespondence_WalkOverSchema finds the
 * schema node for an element by local name, descending through virtual schema nodes. AppendChild
 * binds the new child and then places it after the last child whose schema node does not sort
 * after it. The owning DataXmlDocument calls OnNodeInserting, OnNodeInserted and OnNodeRemoving
 * from its change events; these keep TreeNodeNumber and the cached PreviousSibling valid.
 */
using System;
using System.Linq;
using System.Xml;
using TelnoVik.LIT.DOM.Helpers;
using TelnoVik.LIT.DOM.Storage.DataTree;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Storage
{
	public class DataXmlElement : XmlElement
	{
		public DataXmlElement(string prefix, string localName, string namespaceURI, XmlDocument doc)
			: base(prefix, localName, namespaceURI, doc)
		{
		}

		public DataTreeNode treeNode;

		public SchemaXmlElement CorrespondingSchemaXmlElement { get; set; }
		/// <summary>
		/// Taken from the bound schema element; callers treat null as "not bound to the schema".
		/// </summary>
		public SchemaTreeNode CorrespondingSchemaTreeNode { get { return CorrespondingSchemaXmlElement.Return(e => e.treeNode); } }
		/// <summary>
		/// 1-based position within a run of adjacent siblings with the same name; siblings a, a, b,
		/// a get 1, 2, 1, 1.
		/// </summary>
		public int TreeNodeNumber { get; private set; }

		// Оптимизация: убрано сканирование всех предыдущих братьев
		public override XmlNode PreviousSibling
		{

			get
			{
				// The cache is trusted only while its NextSibling is still this element; otherwise
				// it falls back to the base scan and stores the result.
				if (previousSiblingCandidate == null || previousSiblingCandidate.NextSibling != this)
					previousSiblingCandidate = base.PreviousSibling;
				return previousSiblingCandidate;
			}
		}

		public void CreateCorrespondence_WalkOverSchema(SchemaTreeNode schemaTreeNode)
		{
			// Throws when no schema node under schemaTreeNode matches this element's local name.
			if (!CreateCorrespondence_WalkOverSchema_Recursive(schemaTreeNode))
				throw new CorrespondenceException(this);
		}

		/// <summary>
		/// <var>childNode</var> must be created by <c>DataXmlDocument.CreateElement</c>!
		/// </summary>
		public new DataXmlElement InsertBefore(DataXmlElement childNode, DataXmlElement beforeChildNode)
		{
			// Hides the base method and does no schema binding or ordering; it applies only when
			// called through the DataXmlElement type.
			return (DataXmlElement)base.InsertBefore(childNode, beforeChildNode);
		}

		public void Remove()
		{
			// Throws NullReferenceException when the element has no parent.
			ParentNode.RemoveChild(this);
		}

		/// <summary>
		/// <var>newChild</var> must be created by <c>DataXmlDocument.CreateElement</c>!
		/// </summary>
		public override XmlNode AppendChild(XmlNode newChild)
		{
			// An unbound parent gets a plain append and the child stays unbound.
			if (CorrespondingSchemaTreeNode == null)
				return base.AppendChild(newChild);
			((DataXmlElement)newChild).CreateCorrespondence_WalkOverSchema(CorrespondingSchemaTreeNode);
			return InsertAfter(newChild);
		}

		/// <summary>
		/// <var>newChild</var> must be created by <c>DataXmlDocument.CreateElement</c>!
		/// </summary>
		public XmlNode AppendChild(XmlNode newChild, SchemaTreeNode schemaTreeNode)
		{
			if (CorrespondingSchemaTreeNode == null)
				return base.AppendChild(newChild);

			// Every schema node between the given node and this element's schema node must be
			// virtual; when the given node's parent is this element's node, the loop does not run.
			for (var parent = schemaTreeNode.Parent; parent != CorrespondingSchemaTreeNode; parent = parent.Parent)
				if (!parent.Virtual)
					throw new InvalidOperationException("Попытка добавить узел, отстутствующий в схеме.\n" +
					                                    "Узел: " + newChild.OuterXml + "\n" +
					                                    "Добавить в: " + OuterXml);
			schemaTreeNode.SetCorrespondence((DataXmlElement)newChild);

			return InsertAfter(newChild);
		}

		public DataXmlElement ImportChild(DataXmlElement childElement, bool deep)
		{
			// ImportNode with deep set to false copies the element and its attributes into this
			// document. The copy is appended under the source element's schema node, so it goes
			// through the same schema check and ordering.
			var newChildElement = (DataXmlElement)AppendChild(
				OwnerDocument.ImportNode(childElement,
					/* deep:*/ false),
				childElement.CorrespondingSchemaTreeNode);
			// Only element children are copied, one at a time, so each one is placed in schema
			// order; text children are not copied.
			if (deep)
				foreach (DataXmlElement элемент in childElement.SelectNodes("*"))
					newChildElement.ImportChild(элемент, true);
			return newChildElement;
		}

		public void OnNodeInserting(XmlNodeChangedEventArgs e)
		{ 
			// Так как этот элемент еще не вставлен, достоверно получить его, просто LastChild, не получится,
			// но думаю верным будет предположение, что вероятнее всего перед вставкой происходит проверка
			// PreviousSibling, который может быть использован из кэша, если он совпадает с LastChild.
			previousSiblingCandidate = e.NewParent.LastChild;
		}

		public void OnNodeInserted()
		{
			RecursiveSetTreeNodeNumber();
		}

		public void OnNodeRemoving()
		{
			(NextSibling as DataXmlElement).If(ns => ns.Name == Name).Do(
				nextSibling => nextSibling.RecursiveSetTreeNodeNumber(TreeNodeNumber));
		}

		private bool CreateCorrespondence_WalkOverSchema_Recursive(SchemaTreeNode schemaTreeNode)
		{
			var subNode = schemaTreeNode.FindChildNodeByDataName(LocalName);
			// A missing child counts as false, and so does a matching child that is itself
			// virtual.
			if (subNode.Return(n => !n.Virtual, false))
			{
				subNode.SetCorrespondence(this);
				return true;
			}
			// Otherwise each virtual child is searched in turn, and Any stops at the first one
			// that binds the element.
			return schemaTreeNode.GetVirtualChildNodeList().Any(CreateCorrespondence_WalkOverSchema_Recursive);
		}

		private void RecursiveSetTreeNodeNumber(int number)
		{
			TreeNodeNumber = number;
			string name = Name;
			// The direct casts assume that every following sibling is a DataXmlElement or null.
			for (var element = (DataXmlElement)NextSibling; element != null && element.Name == name; element = (DataXmlElement)element.NextSibling)
				element.TreeNodeNumber = ++number;
		}

		private void RecursiveSetTreeNodeNumber()
		{
			var prev = PreviousSibling as DataXmlElement;
			// Continues the run from an equal-named previous sibling; after a1, a2, a newly
			// inserted a gets 3 and any same-named siblings after it get 4, 5 and so on. Otherwise
			// the count starts at 1.
			if (prev != null && prev.Name == Name)
				RecursiveSetTreeNodeNumber(prev.TreeNodeNumber + 1);
			else
				RecursiveSetTreeNodeNumber(1);
		}

		private XmlNode InsertAfter(XmlNode newChild)
		{
			var lastChild = LastChild;
			if (lastChild == null)
				return base.AppendChild(newChild);
			// Scans backward for the last child whose schema node compares less than or equal to
			// the new child's. With children ordered 1, 3, 3, 5, a new 3 goes after the second 3.
			// Every existing child must be bound.
			while (lastChild != null)
			{
				SchemaTreeNode childSchemaObject = ((DataXmlElement)newChild).CorrespondingSchemaTreeNode;
				if (((DataXmlElement)lastChild).CorrespondingSchemaTreeNode.CompareTo(childSchemaObject) <= 0)
					break;
				lastChild = lastChild.PreviousSibling;
			}
			// When no child qualifies, lastChild is null and XmlNode.InsertAfter places the new
			// child first.
			return InsertAfter(newChild, lastChild);
		}

		private XmlNode previousSiblingCandidate;
	}
}
