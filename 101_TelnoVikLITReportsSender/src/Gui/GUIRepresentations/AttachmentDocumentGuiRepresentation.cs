/*
 * Shows letter and PFR attachment documents in the GUI. It keeps the file-name-based naming of its
 * base class and only adds its own save dialog settings.
 */
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    [RepresentationFor(typeof(LetterAttachmentDocument))]
    [RepresentationFor(typeof(PFRAttachmentDocument))]
    public class AttachmentDocumentGuiRepresentation : DocumentWithFileNameGuiRepresentation
    {
        /// <summary>
        /// Taking IAttachmentDocument narrows the base's IDocument parameter, and all three
        /// arguments go to the base unchanged.
        /// </summary>
        public AttachmentDocumentGuiRepresentation([NotNull] IAttachmentDocument attachmentDocument,
                                                   [NotNull] IDocumentViewInfoFactory documentViewInfoFactory,
                                                   [NotNull] IPrintPossibilityDetector printPossibilityDetector)
            : base(attachmentDocument, documentViewInfoFactory, printPossibilityDetector)
        {
        }

        /// <summary>
        /// Each access builds a new dialog info with a fixed title and filter label.
        /// </summary>
        public override SaveFileDialogInfo SaveFileDialogInfo { get { return new SaveFileDialogInfo("Сохранение приложения", "Файлы"); } }
    }
}
