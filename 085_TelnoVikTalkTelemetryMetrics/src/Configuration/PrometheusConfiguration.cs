namespace TelnoVik.Talk.TelemetryMetrics.Configuration;

public class PrometheusConfiguration
{
    public bool Enabled { get; init; }
    /// <summary>
    /// Default port used when configuration supplies none; ushort limits the value to 0..65535.
    /// </summary>
    public ushort Port { get; init; } = 9090;
    /// <summary>
    /// Name of the meter every instrument is created on (AddPrometheusSettings binds it from "Telemetry:Prefix").
    /// </summary>
    public string Prefix { get; init; } = null!;
}
