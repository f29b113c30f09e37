/*
 * Supplies the window representation of a check document in two document circulations, the report
 * bunch one and the Fss one, as the two attributes state. It reuses the base representation for
 * viewing and printing and overrides only saving. The save file name comes from the document's
 * user type; a PFR bunch parent adds its form name. The save dialog gets a fixed title and filter
 * name.
 */
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fss;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    [RepresentationFor(typeof(CheckDocument), typeof(PFRReportDC))]
    [RepresentationFor(typeof(CheckDocument), typeof(FssDC))]
    public class CheckDocumentGuiRepresentation : DocumentGuiRepresentation
    {
        [NotNull]
        private readonly ICheckDocument checkDocument;

        public CheckDocumentGuiRepresentation([NotNull] ICheckDocument checkDocument, [NotNull] IDocumentViewInfoFactory documentViewInfoFactory, [NotNull] IPrintPossibilityDetector printPossibilityDetector) :
            base(checkDocument, documentViewInfoFactory, printPossibilityDetector)
        {
            this.checkDocument = checkDocument;
        }

        /// <summary>
        /// The single-name FilenameInfo constructor makes the save and export names identical.
        /// </summary>
        public override FilenameInfo FilenameInfo => new FilenameInfo(GetSaveFilename());

        public override SaveFileDialogInfo SaveFileDialogInfo
            => new SaveFileDialogInfo("Сохранение протокола", "Документы");

        private string GetSaveFilename()
        {
            var parentDocument = checkDocument.ParentDocument;
            var checkDocumentName = checkDocument.UserType;
            // A null parent fails the pattern test too, so only the user type is returned; with
            // user type "A" and a bunch parent whose form name is "B", the result is "A для пачки
            // B".
            if (!(parentDocument is IPFRBunchDocument pfrBunchDocument))
                return checkDocumentName;
            return checkDocumentName + " для пачки " + pfrBunchDocument.FormName.ToStringSafely();
        }
    }
}
