/*
 * Rethrows any AddDocumentErrorException so PFR errors are never treated as handled. It returns
 * false for every other exception, so the next handler can try it.
 */
using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;

namespace TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers.Pfr
{
    public class PfrAddDocumentErrorHandler : IPfrAddDocumentErrorHandler
    {
        public bool Handle([NotNull] IPFRReportDC pfrReportDc, [NotNull] AddDocumentException exception, bool isFirstAttempt, [NotNull] IPfrCore pfrCore)
        {
            if (exception is AddDocumentErrorException)
                throw exception;
            return false;
        }
    }
}
