/*
 * Single argument-free call that submits migration statistics metrics.
 */
namespace TelnoVik.LIT.ReportsSender.PfrMigrationForm.Metrics
{
    public interface IPfrMigrationStatisticsMetricsSender
    {
        void Submit();
    }
}
