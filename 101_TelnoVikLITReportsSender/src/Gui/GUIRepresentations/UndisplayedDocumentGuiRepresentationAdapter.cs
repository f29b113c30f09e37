/*
 * Adapter for documents too large to display inline. Only CanDisplay is forced to false; view
 * info, open, save, print and the other properties pass through to the wrapped representation.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

using TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    public class UndisplayedDocumentGuiRepresentationAdapter : IDocumentGuiRepresentation
    {
        public UndisplayedDocumentGuiRepresentationAdapter(IDocumentGuiRepresentation representation)
        {
            this.representation = representation;
        }

        public IDocumentViewInfo GetDocumentViewInfo()
        {
            return representation.GetDocumentViewInfo();
        }

        public IAlternativeViewInfo GetAlternativeViewInfo()
        {
            // The too-large message is built together with the current open, save and print flags,
            // which are read through this adapter's properties. A new factory is created on each
            // call.
            return new AlternativeViewInfoFactory().Create("Файл слишком большой", string.Empty,
                CanOpen, CanSave, CanPrint);
        }

        public DCType DCType { get { return representation.DCType; } }
        public bool CanDisplay { get { return false; } }
        public bool CanOpen { get { return representation.CanOpen; } }
        public bool CanSave { get { return representation.CanSave; } }
        public bool CanPrint { get { return representation.CanPrint; } }
        public IList<ISignature> Signatures { get { return representation.Signatures; } }
        public SaveFileDialogInfo SaveFileDialogInfo { get { return representation.SaveFileDialogInfo; } }
        public FilenameInfo FilenameInfo { get { return representation.FilenameInfo; } }

        private readonly IDocumentGuiRepresentation representation;
    }
}
