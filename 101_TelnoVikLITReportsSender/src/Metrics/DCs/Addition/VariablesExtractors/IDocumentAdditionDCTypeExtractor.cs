/*
 * Derives a type string from an add command; the command must be non-null, but the returned string
 * may be null.
 */
using TelnoVik.LIT.ReportsSender.AddReports;

namespace TelnoVik.LIT.ReportsSender.Metrics.DCs.Addition.VariablesExtractors
{
    public interface IDocumentAdditionDCTypeExtractor
    {
        /// <remarks>Null - для ДЦ, добавленных без команды</remarks>
        [CanBeNull]
        string ExtractFrom([NotNull] IAddDCCommand command);
    }
}
