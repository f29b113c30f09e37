/*
 * Builds a never-null map of metric variable names to values for one add-document command holder
 * within a batch identified by a Guid.
 */
using System;
using System.Collections.Generic;
using Reporting.Api.Models.Info.Event;
using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder;

namespace TelnoVik.LIT.ReportsSender.Metrics.DCs.Addition
{
    public interface IDCAddingMetricsVariablesCollector
    {
        [NotNull]
        IDictionary<string, VariableValue> Collect(Guid batchId, [NotNull] IAddDocumentCommandHolder holder);
    }
}
