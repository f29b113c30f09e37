/*
 * Keeps an XML document whose elements are DataXmlElement instances and links them to a schema
 * tree held by a SchemaXmlDocument. The constructor subscribes to the document's node insertion
 * and removal events and passes each one to the affected element, which keeps its sibling
 * numbering up to date. After Load or LoadXml, LoadSchemaFactory may pick a schema from the store,
 * and SetCorrespondence then walks the loaded tree, binding each element to a schema node.
 * AppendChild binds a new root before inserting it, and GetXPath builds a relative path between
 * two elements.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using TelnoVik.LIT.DOM.Storage.Schema;
using TelnoVik.LIT.DOM.Helpers;
using System.Linq;

namespace TelnoVik.LIT.DOM.Storage
{
	public class DataXmlDocument : XmlDocument
	{
		public DataXmlDocument(SchemaXmlDocument schemaXmlDocument)
		{
			this.schemaXmlDocument = schemaXmlDocument;
			// Handlers are attached once, here, so every later insertion or removal of an element
			// in this document reaches the element's own bookkeeping; nodes that are not
			// DataXmlElement are ignored by the handlers.
			NodeInserted += DataXmlDocument_OnNodeInserted;
			NodeInserting += DataXmlDocument_OnNodeInserting;
			NodeRemoving += DataXmlDocument_OnNodeRemoving;
		}

		/// <summary>
		/// Read again on each access, so replacing schemaXmlDocument in LoadSchemaFactory takes
		/// effect at once.
		/// </summary>
		private Schema.Schema NewSchema { get { return schemaXmlDocument.Return(doc => doc.ParentSchema); } }

		#region Создание элементов с привязкой к схеме

		/// <summary>
		/// Every element the document creates, including those built while loading, is a
		/// DataXmlElement; the casts throughout this class and DataXmlElement depend on this.
		/// </summary>
		public override XmlElement CreateElement(string prefix, string localName, string namespaceURI)
		{
			return new DataXmlElement(prefix, localName, namespaceURI, this);
		}

		#endregion


		public SchemaFactory Load(string filename, SchemaStore schemaStore)
		{
			Load(filename);
			return LoadSchemaFactory(schemaStore);
		}

		public SchemaFactory LoadXml(string xml, SchemaStore schemaStore)
		{
			LoadXml(xml);
			return LoadSchemaFactory(schemaStore);
		}

		public override XmlNode AppendChild(XmlNode newChild)
		{
			if (NewSchema != null)
				((DataXmlElement)newChild).CreateCorrespondence_WalkOverSchema(NewSchema.RootDataNode.Parent);
			return (DataXmlElement)base.AppendChild(newChild);
		}

		public XmlNode AppendChild(XmlNode newChild, SchemaTreeNode schemaTreeNode)
		{
			// Binds the caller's schema node directly, with no name search.
			if (NewSchema != null)
				schemaTreeNode.SetCorrespondence((DataXmlElement)newChild);
			return (DataXmlElement)base.AppendChild(newChild);
		}

		/// <summary>
		/// Возвращает относительный путь от источника(source) к получателю(destination)
		/// </summary>
		public static string GetXPath(DataXmlElement source, DataXmlElement destination)
		{
			List<string> lstPathSrc = new List<string>();
			// Each list starts with the element itself and ends with its topmost element ancestor.
			for (DataXmlElement element = source; element != null; element = element.ParentNode as DataXmlElement)
			{
				lstPathSrc.Add(element.Name);
			}

			List<string> lstPathDst = new List<string>();
			for (DataXmlElement element = destination; element != null; element = element.ParentNode as DataXmlElement)
			{
				lstPathDst.Add(element.Name);
			}

			int i = lstPathSrc.Count - 1;
			int j = lstPathDst.Count - 1;
			// Shared ancestors are stripped from the top down and are compared by name only.
			// Example: source a/b/c and destination a/b/d/e give lists [c,b,a] and [e,d,b,a],
			// which become [c] and [e,d].
			while (i >= 0 && j >= 0 && lstPathSrc[i] == lstPathDst[j])
			{
				lstPathSrc.RemoveAt(i--);
				lstPathDst.RemoveAt(j--);
			}

			// One "/.." per remaining source level, then the remaining destination names from the
			// top down; the example above yields "./../d/e", and then "../d/e" below. Equal paths
			// leave just ".".
			StringBuilder stb = new StringBuilder(".");
			for (int n = 0; n < lstPathSrc.Count; n++)
				stb.Append("/..");
			for (int k = lstPathDst.Count - 1; k >= 0; k--)
				stb.Append("/" + lstPathDst[k]);
			string xpath = stb.ToString();
			if (xpath.StartsWith("./"))
				xpath = xpath.Substring(2);
			return xpath;
		}

		private SchemaFactory LoadSchemaFactory(SchemaStore schemaStore)
		{
			SchemaFactory schemaFactory = null;
			// The lookup runs only when a store is given and no schema is set yet; the schema name
			// comes from the root element's "schema" attribute. schemaFactory stays null when the
			// lookup is skipped.
			if (schemaStore != null && NewSchema == null)
				schemaFactory = schemaStore.GetSchemaFactory(DocumentElement.Return(e => e.GetAttribute("schema")))
					.Do(f => schemaXmlDocument = f.CreateSchemaTree().Document);
			// Runs whether or not a new schema was found; it returns at once when there is still
			// no schema.
			SetCorrespondence();
			return schemaFactory;
		}

		private void SetCorrespondence()
		{
			if (NewSchema == null)
				return;
			// сопоставляем существующие узлы схемы и данных
			var element = (DataXmlElement)DocumentElement;
			var treeNode = NewSchema.RootDataNode;
			// The root is bound only when its local name equals the schema's data node name; its
			// children are walked either way.
			if (treeNode.DataNodeName == element.Return(n => n.LocalName))
				treeNode.SetCorrespondence(element);
			CreateCorrespondence_WalkOverData(element);
		}

		private static void CreateCorrespondence_WalkOverData(DataXmlElement treeNode)
		{
			// Depth first: each child is bound under its parent's schema node before its own
			// children are visited, so the parent's binding exists when they are matched. An
			// unmatched child throws CorrespondenceException and stops the walk.
			foreach (DataXmlElement element in treeNode.ChildNodes.OfType<DataXmlElement>())
			{
				element.CreateCorrespondence_WalkOverSchema(treeNode.CorrespondingSchemaTreeNode);
				CreateCorrespondence_WalkOverData(element);
			}
		}

		private static void DataXmlDocument_OnNodeInserted(object sender, XmlNodeChangedEventArgs evtArgs)
		{
			(evtArgs.Node as DataXmlElement).Do(
				n => n.OnNodeInserted());
		}

		private static void DataXmlDocument_OnNodeRemoving(object sender, XmlNodeChangedEventArgs evtArgs)
		{
			(evtArgs.Node as DataXmlElement).Do(
				n => n.OnNodeRemoving());
		}

		private static void DataXmlDocument_OnNodeInserting(object sender, XmlNodeChangedEventArgs evtArgs)
		{
			(evtArgs.Node as DataXmlElement).Do(
				n => n.OnNodeInserting(evtArgs));
		}

		/// <summary>
		/// Set by the constructor and replaced by LoadSchemaFactory when a schema is found in the
		/// store.
		/// </summary>
		private SchemaXmlDocument schemaXmlDocument;
	}
}
