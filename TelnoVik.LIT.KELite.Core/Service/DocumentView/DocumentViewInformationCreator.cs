// TelnoVik.LIT.KELite.Core.Service.DocumentView: how a document that must be read before it is shown is shown: the
// format-check (FLK) protocol of an archived docflow comes packed (zip or gzip), its text in CP866.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Tools.Data;

namespace TelnoVik.LIT.KELite.Core.Service.DocumentView
{
    public interface IDocumentViewInformationCreator
    {
        DocumentViewInformation CreateFor(IDocument document);
    }

    /// <summary>What is shown of a document (its text, of the content type it is shown as) and what is saved of it.</summary>
    public class DocumentViewInformation
    {
        public DocumentViewInformation(ContentType contentType, string displayText, IDataWithSize content)
        {
            ContentType = contentType;
            DisplayText = displayText;
            Content = content ?? throw new ArgumentNullException(nameof(content));
        }

        public ContentType ContentType { get; }
        public string DisplayText { get; }
        public IDataWithSize Content { get; }
    }

    public class DocumentViewInformationCreator : IDocumentViewInformationCreator
    {
        private const int flkCodePage = 866;

        /// <summary>The packed protocol is unpacked (the first file of a zip); it is shown as a format-check protocol.</summary>
        public DocumentViewInformation CreateFor(IDocument document)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            var content = Unpack(document.GetContent());
            return new DocumentViewInformation(ContentType.Flk, Encoding.GetEncoding(flkCodePage).GetString(content), new MemoryData(content));
        }

        private static byte[] Unpack(byte[] content)
        {
            if (content.Length > 3 && content[0] == 'P' && content[1] == 'K' && content[2] == 3 && content[3] == 4)
                using (var archive = new ZipArchive(new MemoryStream(content), ZipArchiveMode.Read))
                {
                    var entry = archive.Entries.FirstOrDefault(e => e.Length > 0) ?? throw new InvalidDataException("Архив протокола пуст");
                    using (var stream = entry.Open())
                        return ReadAll(stream);
                }
            if (content.Length > 1 && content[0] == 0x1F && content[1] == 0x8B)
                using (var gzip = new GZipStream(new MemoryStream(content), CompressionMode.Decompress))
                    return ReadAll(gzip);
            return content;
        }

        private static byte[] ReadAll(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
