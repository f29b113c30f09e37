/*
 * Representation for documents that were not received. It offers no content or file actions and
 * shows the alternative view that its own UnreceivedDocumentViewInfoFactory builds from the
 * document. DCType and signatures come from the document viewed as a DocumentStub.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

using TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    [UsedImplicitly]
    [RepresentationFor(typeof(UnreceivedDocument))]
    public class UnreceivedDocumentGuiRepresentation : IDocumentGuiRepresentation
    {
        public UnreceivedDocumentGuiRepresentation(UnreceivedDocument unreceivedDocument,
                                                   [NotNull]IDocumentViewInfoFactory documentViewInfoFactory,
                                                   [NotNull]IPrintPossibilityDetector printPossibilityDetector)
        {
            this.unreceivedDocument = unreceivedDocument;
            unreceivedViewInfoFactory = new UnreceivedDocumentViewInfoFactory();
        }

        public IDocumentViewInfo GetDocumentViewInfo()
        {
            return new DocumentViewInfo(ContentType.Empty, "", null);
        }

        public IAlternativeViewInfo GetAlternativeViewInfo()
        {
            return unreceivedViewInfoFactory.Create(unreceivedDocument);
        }

        /// <summary>
        /// The document must be a DocumentStub; otherwise the cast throws InvalidCastException,
        /// here and in Signatures.
        /// </summary>
        public DCType DCType { get { return ((DocumentStub)unreceivedDocument).DC.DCType; } }

        public bool CanDisplay { get { return false; } }
        public bool CanOpen { get { return false; } }
        public bool CanSave { get { return false; } }
        public bool CanPrint { get { return false; } }
        public SaveFileDialogInfo SaveFileDialogInfo { get { return null; } }
        public FilenameInfo FilenameInfo { get { return null; } }
        public IList<ISignature> Signatures { get { return ((DocumentStub)unreceivedDocument).Signatures; } }

        /// <summary>
        /// Exposes the wrapped document so callers can reach it directly.
        /// </summary>
        public UnreceivedDocument UnreceivedDocument { get { return unreceivedDocument; } }

        private readonly UnreceivedDocument unreceivedDocument;
        private readonly UnreceivedDocumentViewInfoFactory unreceivedViewInfoFactory;
    }
}
