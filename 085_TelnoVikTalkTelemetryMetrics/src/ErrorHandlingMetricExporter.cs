/*
 * Wraps another metric exporter so that an exception thrown during export becomes
 * ExportResult.Failure instead of propagating. Shutdown and disposal are passed through to the
 * wrapped exporter.
 */
using OpenTelemetry;
using OpenTelemetry.Exporter;
using OpenTelemetry.Metrics;

namespace TelnoVik.Talk.TelemetryMetrics;

public class ErrorHandlingMetricExporter : BaseExporter<Metric>
{
    public ErrorHandlingMetricExporter(BaseExporter<Metric> innerExporter)
    {
        _innerExporter = innerExporter ?? throw new ArgumentNullException(nameof(innerExporter));
    }

    public override ExportResult Export(in Batch<Metric> batch)
    {
        try
        {
            return _innerExporter.Export(in batch);
        }
        catch (Exception)
        {
            return ExportResult.Failure;
        }
    }

    protected override bool OnShutdown(int timeoutMilliseconds)
    {
        return _innerExporter.Shutdown(timeoutMilliseconds);
    }

    protected override void Dispose(bool disposing)
    {
        // The inner exporter is disposed together with this wrapper, so it must not be used
        // elsewhere afterwards.
        _innerExporter?.Dispose();
        base.Dispose(disposing);
    }

    private readonly BaseExporter<Metric> _innerExporter;
}
