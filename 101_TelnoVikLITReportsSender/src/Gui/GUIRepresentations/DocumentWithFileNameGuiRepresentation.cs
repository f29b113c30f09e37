/*
 * Shows documents under the name held in their own FileName property. Subclasses such as the
 * attachment representation inherit that naming.
 */
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.SfrReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    /// <summary>
    /// These attributes tie the PFR protocol appendix, stat report and SFR report document types to
    /// this class. The attachment representation declares its own types on top of these.
    /// </summary>
    [RepresentationFor(typeof(PFRReportProtocolAppendixDocument))]
    [RepresentationFor(typeof(StatReportDocument))]
    [RepresentationFor(typeof(SfrReportDocument))]
    public class DocumentWithFileNameGuiRepresentation : DocumentGuiRepresentation
    {
        /// <summary>
        /// Nothing is checked here: the document and both services go straight to
        /// DocumentGuiRepresentation.
        /// </summary>
        public DocumentWithFileNameGuiRepresentation([NotNull] IDocument documentWithFileName,
                                                     [NotNull] IDocumentViewInfoFactory documentViewInfoFactory,
                                                     [NotNull] IPrintPossibilityDetector printPossibilityDetector)
            : base(documentWithFileName, documentViewInfoFactory, printPossibilityDetector)
        {
        }

        /// <summary>
        /// A new FilenameInfo is built from representedDocument.FileName on each access, so no name is cached here.
        /// </summary>
        public override FilenameInfo FilenameInfo { get { return new FilenameInfo(representedDocument.FileName); } }
    }
}
