/*
 * Extracts metric variables keyed by name from a single command holder in a batch; same signature
 * as the collector, and the result is never null.
 */
using System;
using System.Collections.Generic;
using Reporting.Api.Models.Info.Event;
using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder;

namespace TelnoVik.LIT.ReportsSender.Metrics.DCs.Addition.VariablesExtractors
{
    public interface IDocumentAdditionCommandHolderMetricsVariablesExtractor
    {
        [NotNull]
        IDictionary<string, VariableValue> Extract(Guid batchId, [NotNull] IAddDocumentCommandHolder holder);
    }
}
