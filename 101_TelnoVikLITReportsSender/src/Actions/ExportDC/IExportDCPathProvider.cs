/*
 * Supplies export locations: a folder for each DC, a file name for each document, and a signature
 * file name tied to its document file.
 */
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.Actions.ExportDC
{
    public interface IExportDCPathProvider
    {
        Directory GetDirectoryFor(IDC dc);
        string GetSignatureFileName(ISignature signature, File documentFile);
        string GetFilenameFor(IDocument document);
    }
}
