/*
 * Writes a data tree as XML in code page 1251. The root element is named after the tree's root
 * node and gets xsi namespace and schema-location attributes. Each data node becomes an element
 * holding its value as text, followed by its child elements in order. Both Save overloads set the
 * shared dataTree field before building the document.
 */
using System.IO;
using System.Text;
using System.Xml;

namespace TelnoVik.LIT.DOM
{
	public class IONSaver : ISaver
	{
		public void Save(DataTreeNode dataTreeNode, string filename)
		{
			// The whole tree is written from its root, not only from the passed node.
			dataTree = dataTreeNode.DataTree;
			var xmlDocument = PrepareXmlDocument();

			using (var streamWriter = new StreamWriter(new FileInfo(filename).FullName, false, Encoding.GetEncoding(1251)))
				xmlDocument.Save(streamWriter);
		}

		public void Save(DataTreeNode dataTreeNode, Stream stream)
		{
			dataTree = dataTreeNode.DataTree;
			var xmlDocument = PrepareXmlDocument();
			// The writer is flushed but not disposed, so the caller's stream stays open.
			var streamWriter = new StreamWriter(stream, Encoding.GetEncoding(1251));
			xmlDocument.Save(streamWriter);
			streamWriter.Flush();
		}

		public string GetCorrectFileName(DataTreeNode dataTreeNode)
		{
			throw new System.NotSupportedException();
		}

		private XmlDocument PrepareXmlDocument()
		{
			var doc = new XmlDocument();
			doc.AppendChild(doc.CreateElement(dataTree.RootNode.Name));
			doc.DocumentElement.SetAttribute(@"xmlns:xsi", @"http://www.w3.org/2001/XMLSchema-instance");
			// The attribute is created in the xsi namespace, so it serializes with the xsi prefix
			// declared above.
			doc.DocumentElement.SetAttribute(@"noNamespaceSchemaLocation", @"http://www.w3.org/2001/XMLSchema-instance", @"NP_NO_2_180_06_001_001.xsd");
			SaveNode(dataTree.RootNode, doc.DocumentElement);

			return doc;
		}

		private static void SaveNode(DataTreeNode sourceNode, XmlElement destinationElement)
		{
			// An empty or null value adds no text node, so a leaf without a value becomes an empty
			// element.
			if (!string.IsNullOrEmpty(sourceNode.Value))
				destinationElement.AppendChild(destinationElement.OwnerDocument.CreateTextNode(sourceNode.Value));
			foreach (var childNode in sourceNode.GetNodeList("child::*"))
			{
				var childElement = destinationElement.OwnerDocument.CreateElement(childNode.Name);
				destinationElement.AppendChild(childElement);
				SaveNode(childNode, childElement);
			}
		}

		private DataTree dataTree;
	}
}
