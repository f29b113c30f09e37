/*
 * Wraps a schema element in a SchemaXmlDocument and gives every element an index when it is
 * constructed. The format version comes from the namespace URI of the document element: each of
 * three known URIs selects a prefixed node layout, and any other namespace means Old. RootDataNode
 * and FindNode choose their XPath by that version.
 */
using System.Xml;
using System.Linq;

namespace TelnoVik.LIT.DOM.Storage.Schema
{
	public class Schema
	{
		public enum Version { New_Data, New_Format, Old, Statistics }

		public Schema(XmlElement schemaXmlElement, string name)
		{
			Name = name;
			Document = new SchemaXmlDocument(this, schemaXmlElement);
			// Must run after Document is assigned, because indexing reads it.
			IndexingSchemaElements();
		}

		public string Namespace { get { return Document.DocumentElement?.NamespaceURI; } }
		public string Name { get; }
		public string КНД { get { return Document.DocumentElement?.GetAttribute("knd"); } }
		/// <summary>
		/// Calls CreateSchemaTreeNode on every access.
		/// </summary>
		public SchemaTreeNode RootNode { get { return SchemaTreeNode.CreateSchemaTreeNode(this, Document.DocumentElement); } }
		public SchemaTreeNode RootDataNode { get
		{
			if (RootNode == null)
				return null;
			switch (FormatVersion)
			{
				case Version.Statistics:
					return RootNode.GetSingleNode("stat:node");
				case Version.New_Data:
					return RootNode.GetSingleNode("data:node");
				case Version.New_Format:
					return RootNode.GetSingleNode("format:node");
				case Version.Old:
					return RootNode.GetSingleNode("storage/node");
			}
			return null;
		} }
		/// <summary>
		/// A missing document element gives a null namespace, which matches no case, so the version
		/// is Old.
		/// </summary>
		public Version FormatVersion { get { switch(Namespace) { 
			case "http://www.kontur-extern.ru/schema/dom/statistics": return Version.Statistics;  
			case "http://www.kontur-extern.ru/schema/dom/data": return Version.New_Data;  
			case "http://www.kontur-extern.ru/schema/dom/format": return Version.New_Format;
		}return Version.Old; } }
		public SchemaXmlDocument Document { get; }
		
		public void Save(string fileName)
		{
			Document.Save(fileName);
		}
		public SchemaTreeNode FindNode(string nodeName)
		{
			switch (FormatVersion)
			{
				case Version.Statistics:
					return RootNode.GetSingleNode("descendant-or-self::stat:node[@lexeme='" + nodeName + "']");
				case Version.New_Data:
					return RootNode.GetSingleNode("descendant-or-self::data:node[@lexeme='" + nodeName + "']");
				case Version.New_Format:
					return RootNode.GetSingleNode("descendant-or-self::format:node[@lexeme='" + nodeName + "']");
				case Version.Old:
					// The Old layout matches nodes by @name, while the prefixed layouts match by
					// @lexeme.
					return RootNode.GetSingleNode("descendant-or-self::node[@name='" + nodeName + "']");
			}
			return null;
		}

		/// <summary>
		/// Вычисляет индексы для всех элементов схемы.
		/// </summary>
		private void IndexingSchemaElements()
		{
			// Old schemas index only the elements below the storage child, not the storage element
			// itself. The other layouts index every element from the document root, so the
			// document element gets 0. Each element must be a SchemaXmlElement, or the foreach
			// cast throws.
			var snodeXpath = FormatVersion == Version.Old ? "storage/descendant::*" : "/descendant::*";
			var i = 0;
			foreach (SchemaXmlElement element in
				Document.DocumentElement.SelectNodes(snodeXpath)
				.Cast<XmlNode>()
				.Where(n => n.NodeType == XmlNodeType.Element))
				element.Index = i++;
		}
	}
}
