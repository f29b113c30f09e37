/*
 * Turns a data tree into an XML request document. The tree's root data element is run through an
 * XSLT stylesheet embedded in the assembly. The result is written in the Windows-1251 (Cyrillic)
 * code page, either to a named file or to a caller's stream.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace TelnoVik.LIT.DOM
{
	public class EgrulSaver : ISaver
    {
        public void Save(DataTreeNode dataTreeNode, string filename)
        {
            using(var writer = new StreamWriter(new FileInfo(filename).FullName, false, Encoding.GetEncoding(1251)))
            {
                Convert(dataTreeNode.DataTree, writer);
            }
        }

        public void Save(DataTreeNode dataTreeNode, Stream stream)
        {
            var writer = new StreamWriter(stream, Encoding.GetEncoding(1251));
            Convert(dataTreeNode.DataTree, writer);
            // The writer is flushed but not disposed, because disposing a StreamWriter would also
            // close the caller's stream.
            writer.Flush();
        }

        public string GetCorrectFileName(DataTreeNode dataTreeNode)
        {
            // The ИНН and ОГРН values are joined with no separator between them, then come the
            // current date as yyyyMMdd and a new GUID, so repeated calls on the same tree still
            // give distinct names.
            return String.Format("EgrRequest_{0}{1}_{2}_{3}.xml", dataTreeNode.GetSingleNode("//ИНН").Value, dataTreeNode.GetSingleNode("//ОГРН").Value, DateTime.Now.ToString("yyyyMMdd"), Guid.NewGuid());
        }

        public void Convert(DataTree source, System.IO.TextWriter output)
        {
            var xslt = new XslCompiledTransform();
            // The stylesheet resource is looked up relative to the namespace of the runtime type,
            // not of EgrulSaver itself.
            var xsltStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(GetType(), "EgrRequestTransform.xslt");
            xslt.Load(new XmlTextReader(xsltStream));
            var data = new XPathDocument(new StringReader(source.RootNode.dataXmlElement.OuterXml));
            xslt.Transform(data, null, output);
        }
    }
}
