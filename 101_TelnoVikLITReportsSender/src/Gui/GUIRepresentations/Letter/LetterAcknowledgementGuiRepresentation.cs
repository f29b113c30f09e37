/*
 * Builds a plain-text view of a PFR letter acknowledgement. The text has header fields from the
 * letter's document circulation, then an optional list of attachment file names, then optional
 * signer descriptions. GetDocumentViewInfoInternal assembles the text with the two static helpers.
 * The offered file name is fixed rather than taken from the document.
 */
using System;
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter.PfrLetter;
using TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations.Pfr;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations.Letter
{
    [RepresentationFor(typeof(PfrLetterAcknowledgementDocument))]
    public class LetterAcknowledgementGuiRepresentation : DocumentGuiRepresentation
    {
        public LetterAcknowledgementGuiRepresentation([NotNull] IDocument document,
                                                      [NotNull] IDocumentViewInfoFactory documentViewInfoFactory,
                                                      [NotNull] IPrintPossibilityDetector printPossibilityDetector)
            : base(document, documentViewInfoFactory, printPossibilityDetector)
        {
        }

        protected override IDocumentViewInfo GetDocumentViewInfoInternal()
        {
            // Both casts throw InvalidCastException if the represented document or its DC is not
            // of the expected PFR letter type.
            var acknowledgementDocument = (PfrLetterAcknowledgementDocument)representedDocument;
            var letterDC = (IPfrLetterDC)acknowledgementDocument.DC;

            // Slots 0 to 3 take the registration number, the PFR inspection subject id, the
            // receive date and time, and the letter topic, and each line ends with CRLF.
            string documentText = string.Format(
                "ПОДТВЕРЖДЕНИЕ ПОЛУЧЕНИЯ ПИСЬМА ПФР\r\n" + "\r\n" +
                "Регистрационный номер страхователя: {0}\r\n" +
                "Код органа ПФР: {1}\r\n" +
                "Дата получения письма: {2}\r\n" +
                "\r\n" +
                "Тема письма:\r\n" +
                "  {3}\r\n" +
                "\r\n",
                letterDC.PfrRegistrationNumber,
                letterDC.PfrInspection.SubjectId,
                acknowledgementDocument.ReceiveDateTime,
                letterDC.LetterDocument.Topic);

            string[] attachmentNames = GetAttachmentNames(letterDC);
            // With no attachments, the whole list section, heading included, is left out.
            if (attachmentNames.Length > 0)
            {
                documentText += string.Format(attachmentsString, PFRDocumentTemplates.MakeList(attachmentNames));
            }

            var signaturesDescriptions = GetSignaturesDescriptions(acknowledgementDocument);
            // A single description is appended inline after the sentence; two valid signatures,
            // for example, give a line break followed by a list of both.
            if (signaturesDescriptions.Length == 1)
            {
                documentText += "Данное подтверждение заверено " + signaturesDescriptions[0];
            }
            else if (acknowledgementDocument.Signatures.Count > 1)
            {
                documentText += "Данное подтверждение заверено:\n" + PFRDocumentTemplates.MakeList(signaturesDescriptions);
            }
            return new DocumentViewInfo(ContentType.PlainText, documentText, null);
        }

        private const string attachmentsString = "Список полученных приложений к письму:\r\n" +
                                                 "{0}\r\n";

        /// <summary>
        /// Every acknowledgement is offered under this same fixed name.
        /// </summary>
        public override FilenameInfo FilenameInfo { get { return new FilenameInfo("Подтверждение получения"); } }

        private static string[] GetAttachmentNames(ILetterDCBase dc)
        {
            // Array.ConvertAll keeps order and length, so there is one name per attachment, and it
            // throws if Attachments is null.
            return Array.ConvertAll(
                dc.Attachments,
                attachment => { return attachment.FileName; });
        }

        private static string[] GetSignaturesDescriptions(IDocument acknowledgementDocument)
        {
            var result = new List<string>();
            foreach (var signature in acknowledgementDocument.Signatures)
            {
                // Null entries are skipped, so the result can be shorter than the Signatures
                // collection.
                if (signature == null) continue;
                var signaturePresentation = new SignaturePresentation(signature);
                result.Add(signaturePresentation.SignatureCertificateDescription);
            }
            return result.ToArray();
        }
    }
}
