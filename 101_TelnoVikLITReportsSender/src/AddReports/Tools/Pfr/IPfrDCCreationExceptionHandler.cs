/*
 * Handles a failure while creating a PFR report DC; both the DC and the exception may be null.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;

namespace TelnoVik.LIT.ReportsSender.AddReports.Tools.Pfr
{
    public interface IPfrDCCreationExceptionHandler
    {
        void Handle([CanBeNull] IPFRReportDC pfrReportDc, [CanBeNull] System.Exception exception);
    }
}
