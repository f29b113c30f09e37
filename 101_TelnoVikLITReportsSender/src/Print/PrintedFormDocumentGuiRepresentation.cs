/*
 * Shows a report's printed form according to its status. The form itself can be displayed only
 * once it has been received. For every other status, GetAlternativeViewInfo gives a caption, a
 * text and, where the user can act, a button. The constructor hands the document to the base
 * representation and keeps its own typed reference to read Status and ParentDocument.
 */
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo;

namespace TelnoVik.LIT.ReportsSender.Print
{
    /// <summary>
    /// A report's printed form: shown, saved and printed once downloaded; until then what became of the request,
    /// with the button that downloads it (made) or asks for it again (failed).
    /// </summary>
    [RepresentationFor(typeof(PrintedFormDocument))]
    public class PrintedFormDocumentGuiRepresentation : DocumentGuiRepresentation
    {
        public PrintedFormDocumentGuiRepresentation([NotNull] PrintedFormDocument document, [NotNull] IDocumentViewInfoFactory documentViewInfoFactory,
                                                   [NotNull] IPrintPossibilityDetector printPossibilityDetector)
            : base(document, documentViewInfoFactory, printPossibilityDetector)
        {
            this.document = document;
        }

        public PrintFormStatus Status => document.Status;

        /// <summary>The report the form is of.</summary>
        public IDocument ParentDocument => document.ParentDocument;

        /// <summary>
        /// Both the received status and whatever the base requires are needed; any other status
        /// falls back to the alternative view.
        /// </summary>
        public override bool CanDisplay => Status == PrintFormStatus.Received && base.CanDisplay;

        /// <summary>
        /// A report file "report.xml" gives "Печатная форма report.xml". Without a parent report,
        /// the form's own file name is used.
        /// </summary>
        public override FilenameInfo FilenameInfo => new FilenameInfo("Печатная форма " + (ParentDocument?.FileName ?? document.FileName));

        public override IAlternativeViewInfo GetAlternativeViewInfo()
        {
            switch (Status)
            {
            case PrintFormStatus.Received:
                // Null gives no alternative view for a received form.
                return null;
            case PrintFormStatus.Ready:
                var ready = new AlternativeViewInfo("Печатная форма готова", "Печатная форма подготовлена, ее можно получить.");
                ready.AddButton(ViewButtonFactory.CreateReceivePrintedFormsButtonData());
                return ready;
            case PrintFormStatus.PendingErrorUnknown:
            case PrintFormStatus.PendingErrorTemporary:
            case PrintFormStatus.PendingErrorEmptyProtocol:
            case PrintFormStatus.PendingErrorEmptyRelations:
                var failed = new AlternativeViewInfo("Ошибка при подготовке печатной формы", PrintedFormColumnDescriptor.FindPrintStatus(Status) + ".");
                failed.AddButton(ViewButtonFactory.CreateRequestPrintedFormButtonData());
                return failed;
            // Every status that is neither received, ready nor one of the pending errors is taken
            // as still being prepared.
            default:
                return new AlternativeViewInfo("Печатная форма подготавливается", "Получите ее позже.");
            }
        }

        private readonly PrintedFormDocument document;
    }
}
