/*
 * Adapter used when document content is not available. It hides all viewing and file actions and
 * shows a not-found-in-storage message, while DCType, signatures, save-dialog info and file name
 * still come from the wrapped representation.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

using TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    public class UnaccessibleDocumentGuiRepresentationAdapter : IDocumentGuiRepresentation
    {
        public UnaccessibleDocumentGuiRepresentationAdapter(IDocumentGuiRepresentation representation)
        {
            this.representation = representation;
        }

        public IDocumentViewInfo GetDocumentViewInfo()
        {
            // The wrapped representation's view info is never requested, so nothing is built from
            // the missing content.
            return new DocumentViewInfo(ContentType.Empty, "", null);
        }

        public IAlternativeViewInfo GetAlternativeViewInfo()
        {
            return new AlternativeViewInfo("Файл не найден в хранилище", string.Empty);
        }

        public DCType DCType { get { return representation.DCType; } }
        public bool CanDisplay { get { return false; } }
        public bool CanOpen { get { return false; } }
        public bool CanSave { get { return false; } }
        public bool CanPrint { get { return false; } }
        public IList<ISignature> Signatures { get { return representation.Signatures; } }
        public SaveFileDialogInfo SaveFileDialogInfo { get { return representation.SaveFileDialogInfo; } }
        public FilenameInfo FilenameInfo { get { return representation.FilenameInfo; } }

        private readonly IDocumentGuiRepresentation representation;
    }
}
