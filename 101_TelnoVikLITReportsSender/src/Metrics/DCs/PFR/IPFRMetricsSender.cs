/*
 * Single argument-free call that attempts to submit its report-preparation metrics.
 */
namespace TelnoVik.LIT.ReportsSender.Metrics.DCs.PFR
{
    public interface IPFRMetricsSender
    {
        void TrySubmitPreparePfrReportMetrics();
    }
}
