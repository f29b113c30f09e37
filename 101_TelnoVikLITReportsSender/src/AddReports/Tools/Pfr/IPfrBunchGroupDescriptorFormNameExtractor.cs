/*
 * Gets the form name for a single PFR bunch descriptor; the result may be null.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.AddReports.Tools.Pfr
{
    public interface IPfrBunchGroupDescriptorFormNameExtractor
    {
        [CanBeNull]
        string ExtractFrom([NotNull] IPfrBunchDescriptor pfrBunchDescriptor);
    }
}
