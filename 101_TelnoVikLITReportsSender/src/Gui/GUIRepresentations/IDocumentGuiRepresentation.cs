/*
 * Describes how one document is shown: its view info, an optional alternative view, the DC type,
 * whether display, open, save and print apply, its signatures and file-saving details.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

using TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    public interface IDocumentGuiRepresentation
    {
        [NotNull]
        IDocumentViewInfo GetDocumentViewInfo();
        [CanBeNull]
        IAlternativeViewInfo GetAlternativeViewInfo();

        DCType DCType { get; }
        bool CanDisplay { get; }
        bool CanOpen { get; }
        bool CanSave { get; }
        bool CanPrint { get; }
        /// <summary>
        /// Signatures may be null rather than empty, and GetAlternativeViewInfo may also return
        /// null, so check both.
        /// </summary>
        [CanBeNull]
        IList<ISignature> Signatures { get; }
        SaveFileDialogInfo SaveFileDialogInfo { get; }
        FilenameInfo FilenameInfo { get; }
    }
}
