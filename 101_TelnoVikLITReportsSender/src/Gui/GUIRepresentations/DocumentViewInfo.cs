/*
 * Holds one document's text for display, printing and saving. The text comes from a delegate,
 * called on first request and cached after that. Saving calls the supplied action when there is
 * one; otherwise it writes the cached text to the file as UTF-8.
 */
using System;
using System.IO;
using System.Text;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    public class DocumentViewInfo : IDocumentViewInfo
    {
        private readonly Func<string> getText;

        /// <summary>
        /// The fixed text is wrapped in a delegate so both constructors share the lazy path.
        /// </summary>
        public DocumentViewInfo(ContentType saveContentType, string text, Action<string> saveContent = null)
            : this(saveContentType, () => text, saveContent)
        {
        }

        public DocumentViewInfo(ContentType saveContentType, Func<string> getText, Action<string> saveContent = null)
        {
            this.getText = getText;
            this.saveContent = saveContent;
            ContentType = saveContentType;
        }

        public string GetPrintText() => GetTextInternal();

        public string GetDisplayText() => GetTextInternal();

        public void Save(string filename)
        {
            if (saveContent != null)
            {
                saveContent(filename);
            }
            else
            {
                // Encoding.UTF8.GetBytes emits no byte-order mark, so the file holds only the
                // encoded text.
                File.WriteAllBytes(filename, Encoding.UTF8.GetBytes(GetTextInternal()));
            }
        }

        public ContentType ContentType { get; private set; }

        private string GetTextInternal()
        {
            // Only a non-null result is cached, so a delegate returning null is called again on
            // every request.
            return text ?? (text = getText());
        }

        [CanBeNull]
        private readonly Action<string> saveContent;

        private string text;
    }
}
