/*
 * Chooses the type text for metrics: the DC's own type when a DC exists, otherwise the
 * PossibleDCType text. It returns null when there is no DCTypeToAdd or the possible type is left
 * at its default.
 */
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.ReportsSender.AddReports;

namespace TelnoVik.LIT.ReportsSender.Metrics.DCs.Addition.VariablesExtractors
{
    public class DocumentAdditionDCTypeExtractor : IDocumentAdditionDCTypeExtractor
    {
        public string ExtractFrom(IAddDCCommand command)
        {
            if (command.DC != null)
                return command.DC.DCType.ToString();
            if (command.DCTypeToAdd == null)
                return null;
            var possibleDocumentTypeToRenew = command.PossibleDCType;
            // A default PossibleDCType is reported as null rather than as its name.
            if (possibleDocumentTypeToRenew == default(PossibleDCType))
                return null;
            return possibleDocumentTypeToRenew.ToString();
        }
    }
}
