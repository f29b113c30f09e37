/*
 * Creates a representation for a document, given the runtime Type of that representation.
 */
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    public interface IDocumentGuiRepresentationCreator
    {
        IDocumentGuiRepresentation Create(System.Type guiRepresentationType, IDocument document);
    }
}
