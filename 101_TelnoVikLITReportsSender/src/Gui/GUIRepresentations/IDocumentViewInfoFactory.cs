/*
 * Builds a never-null view info for a document; text is optional and defaults to null.
 */
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    public interface IDocumentViewInfoFactory
    {
        [NotNull]
        IDocumentViewInfo Create([NotNull] IDocument document, [CanBeNull] string text = null);
    }
}
