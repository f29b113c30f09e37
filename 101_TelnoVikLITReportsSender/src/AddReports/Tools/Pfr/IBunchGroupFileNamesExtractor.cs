/*
 * Collects the file names belonging to a PFR bunch group as a non-null array.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping;

namespace TelnoVik.LIT.ReportsSender.AddReports.Tools.Pfr
{
    public interface IBunchGroupFileNamesExtractor
    {
        [NotNull]
        string[] ExtractFrom([NotNull] IPfrBunchGroup bunchGroup);
    }
}
