/*
 * Presents one IRequisitesReader over either XML or plain-text content by choosing an underlying
 * reader and forwarding every Read to it. The stream constructors first probe whether the content
 * parses as XML and then rewind it. They wrap it in an XML requisite reader, or else in a text
 * reader decoding code page 866. The constructors that also take classification data and a form id
 * use XmlRequisiteReaderV2 instead of XmlRequisiteReader.
 */
using System.IO;
using System.Text;
using System.Xml;

using Kontur.FormsClassification.Trash;

namespace TelnoVik.Formats.Fns.RequisiteReaders
{
    public class FnsRequisiteReader : IRequisitesReader
    {
        public FnsRequisiteReader(Stream content)
        {
            if (IsXml(content))
            {
                var xmlReader = new XmlTextReader(content) {XmlResolver = null};
                reader = new XmlRequisiteReader(xmlReader);
            }
            else
            {
                TextReader textReader = new StreamReader(content, Encoding.GetEncoding(866));
                reader = new TextRequisiteReader(textReader);
            }
        }

        public FnsRequisiteReader(Stream content, IClassificationTrash classificationTrash, int gfv)
        {
            if (IsXml(content))
            {
                var xmlReader = new XmlTextReader(content) {XmlResolver = null};
                reader = new XmlRequisiteReaderV2(xmlReader, classificationTrash, gfv);
            }
            else
            {
                TextReader textReader = new StreamReader(content, Encoding.GetEncoding(866));
                reader = new TextRequisiteReader(textReader);
            }
        }

        /// <summary>
        /// These constructors take an already open XmlReader and skip the format probe and the text
        /// fallback.
        /// </summary>
        public FnsRequisiteReader(XmlReader xmlReader)
        {
            reader = new XmlRequisiteReader(xmlReader);
        }

        public FnsRequisiteReader(XmlReader xmlReader, IClassificationTrash classificationTrash, int gfv)
        {
            reader = new XmlRequisiteReaderV2(xmlReader, classificationTrash, gfv);
        }

        public string Read(string name)
        {
            return reader.Read(name);
        }

        /// <summary>
        /// Reading the first node is enough: plain text fails there with XmlException. The finally
        /// block rewinds in both cases, so the chosen reader starts at the beginning; this requires
        /// a seekable stream, since Seek throws NotSupportedException otherwise.
        /// </summary>
        private bool IsXml(Stream content)
        {
            try
            {
                var checker = new XmlTextReader(content) {XmlResolver = null};
                checker.Read();
                return true;
            }
            catch(XmlException)
            {
                return false;
            }
            finally
            {
                content.Seek(0, SeekOrigin.Begin);
            }
        }

        private readonly IRequisitesReader reader;
    }
}
