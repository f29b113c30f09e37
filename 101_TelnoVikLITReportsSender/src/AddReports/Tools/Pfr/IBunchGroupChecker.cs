/*
 * Checks one PFR bunch group; it returns nothing.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping;

namespace TelnoVik.LIT.ReportsSender.AddReports.Tools.Pfr
{
    public interface IBunchGroupChecker
    {
        void CheckBunchGroup([NotNull] IPfrBunchGroup bunchGroup);
    }
}
