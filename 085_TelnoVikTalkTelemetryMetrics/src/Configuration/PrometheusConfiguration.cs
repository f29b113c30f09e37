namespace TelnoVik.Talk.TelemetryMetrics.Configuration;

public class PrometheusConfiguration
{
    public bool Enabled { get; init; }
    /// <summary>
    /// Default port used when configuration supplies none; ushort limits the value to 0..65535.
    /// </summary>
    public ushort Port { get; init; } = 9090;
}
