/*
 * Produces a non-null text description of a PFR bunch group.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping;

namespace TelnoVik.LIT.ReportsSender.AddReports.Tools.Pfr
{
    public interface IBunchGroupDescriptionFactory
    {
        [NotNull]
        string CreateFor([NotNull] IPfrBunchGroup bunchGroup);
    }
}
