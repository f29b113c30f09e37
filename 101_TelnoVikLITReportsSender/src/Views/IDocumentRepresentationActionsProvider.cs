/*
 * Actions on a document representation: save, open, print, reload when unreceived, and dispatch of
 * view link and button clicks; the representation is always required, while link data may be null.
 */
using System.Diagnostics.CodeAnalysis;
using TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations;
using TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo;

namespace TelnoVik.LIT.ReportsSender.Views
{
    public interface IDocumentRepresentationActionsProvider
    {
        void SaveDocument([NotNull] IDocumentGuiRepresentation representation);
        void OpenDocument([NotNull] IDocumentGuiRepresentation representation);
        void PrintDocument([NotNull] IDocumentGuiRepresentation representation);
        void ReloadUnreceivedDocument([NotNull] IDocumentGuiRepresentation representation);

        void HandleViewLink([NotNull] IDocumentGuiRepresentation representation, [CanBeNull] ViewLinkData linkData);
        /// <summary>
        /// Takes an AlternativeViewActions value, which includes None.
        /// </summary>
        void HandleViewButton([NotNull] IDocumentGuiRepresentation representation, AlternativeViewActions action);
    }
}
