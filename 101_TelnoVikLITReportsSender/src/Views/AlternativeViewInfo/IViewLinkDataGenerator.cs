/*
 * Builds ViewLinkData for four link kinds: a document by name and id, a URL, a help page, and an
 * unreceived-document error; string arguments must be non-null.
 */
using System;

namespace TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo
{
    public interface IViewLinkDataGenerator
    {
        ViewLinkData CreateDocumentLinkData([NotNull] string documentName, Guid documentId);
        ViewLinkData CreateUrlLinkData([NotNull] string text, [NotNull] string url);
        ViewLinkData CreateHelpLinkData([NotNull] string text, [NotNull] string helpPage);
        ViewLinkData CreateUnreceivedDocumentErrorLinkData([NotNull] string text);
    }
}
