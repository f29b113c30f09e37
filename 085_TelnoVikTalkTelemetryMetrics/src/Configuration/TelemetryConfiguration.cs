/*
 * Init-only telemetry settings: OTLP and Prometheus sections, project, service, environment and
 * instance identity, and a prefix. The null! defaults leave them to be set from configuration.
 */
namespace TelnoVik.Talk.TelemetryMetrics.Configuration;

public class TelemetryConfiguration
{
    public OtlpConfiguration Otlp { get; init; } = null!;
    public PrometheusConfiguration Prometheus { get; init; } = null!;

    public string ProjectName { get; init; } = null!;
    public string SubProjectName { get; init; } = null!;
    public string ServiceName { get; init; } = null!;
    public string Environment { get; init; } = null!;
    public string Instance { get; init; } = null!;

    public string Prefix { get; init; } = null!;
}
