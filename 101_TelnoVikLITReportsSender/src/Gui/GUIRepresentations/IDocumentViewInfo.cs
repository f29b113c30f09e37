/*
 * View of a document's content: display text, print text, saving to a file name, and its
 * ContentType.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations
{
    public interface IDocumentViewInfo
    {
        string GetDisplayText();
        string GetPrintText();
        void Save(string filename);
        ContentType ContentType { get; }
    }
}
