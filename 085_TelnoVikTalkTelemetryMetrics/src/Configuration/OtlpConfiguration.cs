/*
 * Configuration shapes for OTLP export. OtlpConfiguration holds switches, protocol, endpoints, key
 * and interval. OltpEnvironment can override the project, service and environment names used as
 * resource attributes.
 */
namespace TelnoVik.Talk.TelemetryMetrics.Configuration;

public class OltpEnvironment
{
    public string? ProjectName { get; init; }
    public string? SubProjectName { get; init; }
    public string? ServiceName { get; init; }
    public string? Environment { get; init; }
}

public class OtlpConfiguration
{
    public bool Enabled { get; init; }
    public bool EnableLogs { get; init; }
    public string? Protocol { get; init; } // grpc, httpprotobuf
    public string? Endpoint { get; init; }
    public string? LogsEndpoint { get; init; }
    public string? ElkIndex { get; init; }
    public string? ApiKey { get; init; }
    /// <summary>
    /// Zero means ConfigureTalkExporters falls back to its 60000 ms default.
    /// </summary>
    public int IntervalMs { get; init; }
    public OltpEnvironment? Environment { get; init; }
}
