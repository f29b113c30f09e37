/*
 * Picks images for provider protocol and printed form documents; nothing here is annotated for
 * null.
 */
using System.Drawing;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    public interface IDCPresentationImageProvider
    {
        Image GetProviderProtocolImage(IProviderProtocol document);
        Image GetPrintedFormImage(PrintedFormDocument document);
    }
}
