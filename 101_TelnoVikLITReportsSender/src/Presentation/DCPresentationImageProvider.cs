/*
 * Picks the small status icon for a provider protocol or a printed form from the document's check
 * result or print status. Both methods are stateless lookups into ReportsSenderImagesAccessor, so
 * one instance can serve any number of documents.
 */
using System.Drawing;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    public class DCPresentationImageProvider : IDCPresentationImageProvider
    {
        public Image GetProviderProtocolImage(IProviderProtocol document)
        {
            // Only Warning and Error get their own icons; every other check result value falls
            // through to the OK icon.
            switch (document.CheckResult)
            {
            case KELiteCheckResult.Warning:
                return ReportsSenderImagesAccessor.ProviderProtocolWarning.Small;
            case KELiteCheckResult.Error:
                return ReportsSenderImagesAccessor.ProviderProtocolError.Small;
            default:
                return ReportsSenderImagesAccessor.ProviderProtocolOK.Small;
            }
        }

        public Image GetPrintedFormImage(PrintedFormDocument document)
        {
            // Pending, None and any unlisted status share the pending icon, and the four
            // PendingError statuses collapse into one error icon, so the icon alone does not tell
            // which error occurred.
            switch (document.Status)
            {
            case PrintFormStatus.Pending:
                return ReportsSenderImagesAccessor.PrintedFormPending.Small;
            case PrintFormStatus.Ready:
                return ReportsSenderImagesAccessor.PrintedFormReady.Small;
            case PrintFormStatus.PendingErrorUnknown:
            case PrintFormStatus.PendingErrorTemporary:
            case PrintFormStatus.PendingErrorEmptyProtocol:
            case PrintFormStatus.PendingErrorEmptyRelations:
                return ReportsSenderImagesAccessor.PrintedFormError.Small;
            default: //PrintFormStatus.None
                return ReportsSenderImagesAccessor.PrintedFormPending.Small;
            }
        }
    }
}
