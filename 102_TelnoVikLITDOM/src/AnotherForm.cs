/*
 * Converts text read by the ScanerAllForms scanner (the fuf argument) into XML and back, using
 * XSLT sheets embedded as resources. GetXml loads the text against a schema from an assembly
 * loaded from a path, takes the root node's XML and applies leaves.xslt; GetFuf applies tofuf.xslt
 * to XML directly. Both share TransformXml, and each call compiles a fresh transform.
 */
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;

namespace TelnoVik.LIT.DOM
{
	public class AnotherForm
	{
		public static string GetXml(string fuf, string assemblyName)
		{
			string xml = GetDomXml(fuf, assemblyName);
			XslCompiledTransform transform = GetTransform("leaves.xslt");
			return TransformXml(xml, transform);
		}

		public static string GetFuf(string xml)
		{
			XslCompiledTransform transform = GetTransform("tofuf.xslt");
			return TransformXml(xml, transform);
		}

		private static string GetDomXml(string fuf, string assemblyName)
		{
			Settings settings = new Settings();
			ScanerText scanerText = ScanerText.makeScaner("TelnoVik.LIT.DOM.ScanerAllForms", new StringReader(fuf));
			TokenBuffer buffer = new TokenBuffer(scanerText);
			SchemaStore store = new SchemaStore(Assembly.LoadFrom(assemblyName));
			return Loader.Load(buffer, store.GetSchemaFactory(buffer, settings), settings, false, true, Category.Syntax).DataTree.RootNode.xml;
		}

		private static XslCompiledTransform GetTransform(string name)
		{
			XslCompiledTransform xslCompiledTransform = new XslCompiledTransform();
			// The Type overload prefixes the name with AnotherForm's namespace, so the sheet must
			// be embedded as TelnoVik.LIT.DOM plus the file name.
			using (Stream xslStream = Assembly.GetExecutingAssembly().GetManifestResourceStream((typeof(AnotherForm)), name))
			{
				xslCompiledTransform.Load(new XmlTextReader(xslStream));
				return xslCompiledTransform;
			}
		}

		private static string TransformXml(string xml, XslCompiledTransform transform)
		{
			XmlDocument xdoc = new XmlDocument();
			xdoc.Load(new StringReader(xml));
			MemoryStream stream = new MemoryStream();
			transform.Transform(xdoc, null, stream);
			stream.Flush();
			// Writing leaves the position at the end of the stream, so without this rewind
			// ReadToEnd would return an empty string.
			stream.Seek(0, SeekOrigin.Begin);
			return new StreamReader(stream).ReadToEnd();
		}
	}
}
