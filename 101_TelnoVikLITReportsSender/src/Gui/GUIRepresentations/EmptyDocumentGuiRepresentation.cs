/*
 * Null-object representation that the factory returns for anything that is neither a stage nor a
 * document. Every capability is false, the view info has empty content, and the alternative view
 * has an empty title and text, so the GUI can treat any selected object the same way.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

using TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    [RepresentationFor(typeof(object), true)]
    public sealed class EmptyDocumentGuiRepresentation : IDocumentGuiRepresentation
    {
        public EmptyDocumentGuiRepresentation([CanBeNull]object obj)
        {
        }

        public IDocumentViewInfo GetDocumentViewInfo()
        {
            return new DocumentViewInfo(ContentType.Empty, "", null);
        }

        public IAlternativeViewInfo GetAlternativeViewInfo()
        {
            return new AlternativeViewInfo("", "");
        }

        public DCType DCType { get; private set; }
        public bool CanDisplay { get { return false; } }
        public bool CanOpen { get { return false; } }
        public bool CanSave { get { return false; } }
        public bool CanPrint { get { return false; } }
        /// <summary>
        /// A new empty list is returned on each call, so a caller that adds to it changes nothing
        /// shared.
        /// </summary>
        public IList<ISignature> Signatures { get { return new List<ISignature>(); } }
        public SaveFileDialogInfo SaveFileDialogInfo { get { return null; } }
        public FilenameInfo FilenameInfo { get { return null; } }
    }
}
