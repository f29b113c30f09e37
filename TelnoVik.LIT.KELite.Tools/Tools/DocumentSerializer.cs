// TelnoVik.LIT.KELite.Tools: XML documents (XmlSerializer) to and from the program's data pieces.
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using log4net;
using TelnoVik.LIT.KELite.Tools.Data;

namespace TelnoVik.LIT.KELite.Tools
{
    /// <summary>A document that could not be read; the message says which one.</summary>
    public class DocumentSerializationException : Exception
    {
        public DocumentSerializationException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>Writes and reads documents of one type as XML (windows-1251 unless Encoding is set).</summary>
    public class DocumentSerializer<T>
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(T));
        private readonly ILog log;

        /// <param name="log">Where unreadable documents are logged; null for none.</param>
        public DocumentSerializer(ILog log)
        {
            this.log = log;
            Encoding = Encoding.GetEncoding(1251);
        }

        public Encoding Encoding { get; set; }

        public byte[] Serialize(T document)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(stream, new XmlWriterSettings {Encoding = Encoding, Indent = false}))
                    serializer.Serialize(writer, document);
                return stream.ToArray();
            }
        }

        /// <summary>Reads the document; an unreadable one is logged and thrown as DocumentSerializationException with the message.</summary>
        public T DeSerialize(IData data, string errorMessage)
        {
            try
            {
                using (var stream = data.GetStream())
                    return (T)serializer.Deserialize(stream);
            }
            catch (InvalidOperationException e)
            {
                log?.Error(errorMessage, e);
                throw new DocumentSerializationException(errorMessage, e);
            }
        }

        public T DeSerialize(byte[] content, string errorMessage) => DeSerialize(new MemoryData(content), errorMessage);
    }
}
