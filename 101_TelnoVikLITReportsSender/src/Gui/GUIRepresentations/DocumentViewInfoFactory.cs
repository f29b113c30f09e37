/*
 * Builds the view info for a document by choosing, per content type, how the display text is
 * produced and which bytes a save writes. Every result is a DocumentViewInfo whose save action
 * first gets the display text and then hands it to a per-case byte producer. The parameterless
 * constructor resolves both helpers from KEContainer, while the container constructor rejects null
 * helpers.
 */
using System;
using System.IO;
using System.Text;

using RoboContainer.Infection;

using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.DocumentView;
using TelnoVik.LIT.KELite.Core.Tool.Html;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Data;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    public class DocumentViewInfoFactory : IDocumentViewInfoFactory
    {
        public DocumentViewInfoFactory() : this(KEContainer.Instance.Get<IHtmlTextGetter>(), KEContainer.Instance.Get<IDocumentViewInformationCreator>())
        {
        }

        [ContainerConstructor]
        public DocumentViewInfoFactory([NotNull] IHtmlTextGetter htmlTextGetter, [NotNull] IDocumentViewInformationCreator documentViewInformationCreator)
        {
            this.htmlTextGetter = htmlTextGetter ?? throw new ArgumentNullException(nameof(htmlTextGetter));
            this.documentViewInformationCreator = documentViewInformationCreator ?? throw new ArgumentNullException(nameof(documentViewInformationCreator));
        }

        public IDocumentViewInfo Create(IDocument document, string text = null)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            // Initial documents save their original bytes; any other document saves the displayed
            // text encoded as UTF-8.
            Func<string, byte[]> getContentForSaving = displayText => document.IsInitial ? document.GetContent() : Encoding.UTF8.GetBytes(displayText);
            // Ignores the display text and always saves the document's own content.
            Func<string, byte[]> getRawBytes = displayText => document.GetContent();
            var contentType = document.ContentType;
            switch (contentType)
            {
            case ContentType.ArchiveDcFlk:
                // Supplied text is shown as is while the original bytes are saved; otherwise
                // display text, saved bytes and even the reported content type all come from the
                // created view information.
                if (text != null)
                {
                    return CreateDocumentViewInfo(contentType, () => text, getRawBytes);
                }
                var documentViewInformation = documentViewInformationCreator.CreateFor(document);
                return CreateDocumentViewInfo(documentViewInformation.ContentType, () => documentViewInformation.DisplayText, _ => documentViewInformation.Content.ReadAllBytes());

            case ContentType.Html:
                return CreateDocumentViewInfo(contentType, () => text ?? htmlTextGetter.Get(document), getRawBytes);

            case ContentType.Text:
            case ContentType.Flk:
            case ContentType.TextUtf8:
                // All three plain-text types are reported as TextUtf8: a Flk document is decoded
                // with Enc866, Text with Enc1251, TextUtf8 as UTF-8, then line endings are
                // restored.
                return CreateDocumentViewInfo(ContentType.TextUtf8, () => text ?? TextNormalizer.DeNormalizeLineEndings(GetDecodedPlainText(contentType, document.GetContent())), getContentForSaving);

            default:
                // Unknown types show the supplied text, or nothing, and save the raw content.
                return CreateDocumentViewInfo(contentType, () => text ?? string.Empty, getRawBytes);
            }
        }

        private IDocumentViewInfo CreateDocumentViewInfo(ContentType saveContentType, Func<string> getDisplayText, Func<string, byte[]> getContentForSaving)
        {
            // The save action calls getDisplayText directly, bypassing DocumentViewInfo's cache,
            // so saving an Html document runs htmlTextGetter.Get again even when the result feeds
            // getRawBytes, which ignores it.
            return new DocumentViewInfo(saveContentType, getDisplayText, filePath =>
                {
                    var bytes = getContentForSaving(getDisplayText());
                    File.WriteAllBytes(filePath, bytes);
                });
        }

        /// <summary>
        /// Create calls this only for Flk, Text and TextUtf8, so the default branch is not reached
        /// from there.
        /// </summary>
        private string GetDecodedPlainText(ContentType contentType, byte[] sourceContent)
        {
            switch (contentType)
            {
            case ContentType.Flk:
                return sourceContent.DecodeString(RussianEncodings.Enc866);

            case ContentType.Text:
                return sourceContent.DecodeString(RussianEncodings.Enc1251);

            case ContentType.TextUtf8:
                return sourceContent.DecodeString(Encoding.UTF8);

            default:
                throw new ArgumentOutOfRangeException(nameof(contentType));
            }
        }

        private readonly IHtmlTextGetter htmlTextGetter;
        private readonly IDocumentViewInformationCreator documentViewInformationCreator;
    }
}
