/*
 * Creates a PFR report DC from a bunch group and its file names and returns the DC through an out
 * parameter.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping;

namespace TelnoVik.LIT.ReportsSender.AddReports.Tools.Pfr
{
    public interface IPfrDCCreator
    {
        void CreateDC([NotNull] IPfrBunchGroup bunchGroup, [NotNull] string[] fileNames, out IPFRReportDC pfrReportDc);
    }
}
