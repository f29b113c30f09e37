/*
 * Tries to submit addition metrics for a batch of command holders; the holders array is required,
 * while the current tab name may be null.
 */
using System;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder;

namespace TelnoVik.LIT.ReportsSender.Metrics.DCs.Addition
{
    public interface IDCsAdditionMetricsSender
    {
        void TrySubmit(Guid batchId, [NotNull] IAddDocumentCommandHolder[] holders, [CanBeNull] string currentTabName);
    }
}
