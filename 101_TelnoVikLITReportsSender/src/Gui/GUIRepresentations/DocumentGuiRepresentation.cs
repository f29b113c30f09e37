/*
 * Default representation for ordinary documents and for PFRChecksSummaryDocumentStub: it answers
 * the GUI's questions by reading the wrapped document and a view-info object built on demand. The
 * view info comes from the virtual GetDocumentViewInfoInternal, which subclasses can override, and
 * is cached. CanDisplay and CanPrint both read its content type, so whichever of them or
 * GetDocumentViewInfo runs first triggers creation. Open and save depend only on whether the
 * document has content.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;

using TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    [UsedImplicitly]
    [RepresentationFor(typeof(Document), true)]
    [RepresentationFor(typeof(PFRChecksSummaryDocumentStub))]
    public class DocumentGuiRepresentation : IDocumentGuiRepresentation
    {
        public DocumentGuiRepresentation([NotNull]IDocument document,
                                         [NotNull]IDocumentViewInfoFactory documentViewInfoFactory,
                                         [NotNull]IPrintPossibilityDetector printPossibilityDetector)
        {
            representedDocument = document;
            this.documentViewInfoFactory = documentViewInfoFactory;
            this.printPossibilityDetector = printPossibilityDetector;
        }

        public IDocumentViewInfo GetDocumentViewInfo()
        {
            // The ?? assignment keeps the first view info created for the life of this object; if
            // the factory returned null, each later call would try to build it again.
            return documentViewInfo = documentViewInfo ?? GetDocumentViewInfoInternal();
        }

        public virtual IAlternativeViewInfo GetAlternativeViewInfo()
        {
            return null;
        }

        public DCType DCType { get { return representedDocument.DC.DCType; } }

        public virtual bool CanDisplay
        {
            get
            {
                return GetDocumentViewInfo().ContentType.CanDisplay();
            }
        }

        /// <summary>
        /// Open and save need only content to exist, not a displayable content type.
        /// </summary>
        public virtual bool CanOpen { get { return representedDocument.HasContent(); } }
        public virtual bool CanSave { get { return representedDocument.HasContent(); } }

        public virtual bool CanPrint
        {
            get
            {
                return printPossibilityDetector.CanPrint(representedDocument, GetDocumentViewInfo().ContentType);
            }
        }

        public virtual SaveFileDialogInfo SaveFileDialogInfo
        {
            get
            {
                return new SaveFileDialogInfo("Сохранение документа", "Документы");
            }
        }

        public IList<ISignature> Signatures { get { return representedDocument.Signatures; } }

        public virtual FilenameInfo FilenameInfo
        {
            get { return new FilenameInfo(representedDocument.Description); }
        }

        protected virtual IDocumentViewInfo GetDocumentViewInfoInternal()
        {
            // Builds the view info from the document alone, passing null as the factory's second
            // argument.
            return documentViewInfoFactory.Create(representedDocument, null);
        }

        protected readonly IDocument representedDocument;
        protected readonly IDocumentViewInfoFactory documentViewInfoFactory;
        private readonly IPrintPossibilityDetector printPossibilityDetector;
        /// <summary>
        /// Lazily filled cache behind GetDocumentViewInfo; null until the first call.
        /// </summary>
        private IDocumentViewInfo documentViewInfo;
    }
}
