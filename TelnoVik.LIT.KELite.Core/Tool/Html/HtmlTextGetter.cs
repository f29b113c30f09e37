// TelnoVik.LIT.KELite.Core.Tool.Html: the text of a document kept as HTML, in the encoding the document says it has (its
// byte order mark or its meta charset); reports of the authorities without either are in windows-1251.
using System;
using System.Text;
using System.Text.RegularExpressions;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.KELite.Core.Tool.Html
{
    public interface IHtmlTextGetter
    {
        string Get(IDocument document);
    }

    public class HtmlTextGetter : IHtmlTextGetter
    {
        private static readonly Regex charset = new Regex(@"<meta[^>]+charset\s*=\s*[""']?([\w-]+)", RegexOptions.IgnoreCase);
        private static readonly Encoding defaultEncoding = Encoding.GetEncoding(1251);

        public string Get(IDocument document)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            // A null content is read as an empty array, so the result is an empty string instead
            // of an exception.
            var bytes = document.GetContent() ?? new byte[0];
            // A byte order mark wins over a meta charset, and the 1251 default applies only when
            // neither is found. The preamble length is nonzero only when a mark matched, so the
            // mark's bytes are left out of the decoded text.
            var encoding = FromByteOrderMark(bytes, out var preambleLength) ?? FromMeta(bytes) ?? defaultEncoding;
            return encoding.GetString(bytes, preambleLength, bytes.Length - preambleLength);
        }

        private static Encoding FromByteOrderMark(byte[] bytes, out int preambleLength)
        {
            foreach (var encoding in new[] {Encoding.UTF8, Encoding.Unicode, Encoding.BigEndianUnicode})
            {
                var preamble = encoding.GetPreamble();
                // Checking the length first keeps StartsWith from indexing past a file shorter
                // than the mark.
                if (bytes.Length >= preamble.Length && StartsWith(bytes, preamble))
                {
                    preambleLength = preamble.Length;
                    return encoding;
                }
            }
            preambleLength = 0;
            return null;
        }

        private static Encoding FromMeta(byte[] bytes)
        {
            // Only the first 4096 bytes are scanned. Any non-ASCII byte decodes to '?', which
            // cannot break a match on the ASCII tag text.
            var head = Encoding.ASCII.GetString(bytes, 0, Math.Min(bytes.Length, 4096));
            var match = charset.Match(head);
            if (!match.Success) return null;
            try
            {
                // An unknown charset name makes GetEncoding throw an ArgumentException, so the
                // document falls back to the default encoding.
                return Encoding.GetEncoding(match.Groups[1].Value);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Callers must make sure bytes is at least as long as prefix.
        /// </summary>
        private static bool StartsWith(byte[] bytes, byte[] prefix)
        {
            for (var i = 0; i < prefix.Length; i++)
                if (bytes[i] != prefix[i]) return false;
            return true;
        }
    }
}
