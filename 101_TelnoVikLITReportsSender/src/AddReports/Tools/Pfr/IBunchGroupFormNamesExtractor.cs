/*
 * Collects the form names of a PFR bunch group; it has the same shape as the file name extractor.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.AddReports.Tools.Pfr
{
    public interface IBunchGroupFormNamesExtractor    
    {
        [NotNull]
        string[] ExtractFrom([NotNull] IPfrBunchGroup bunchGroup);
    }
}
