/*
 * Holds the database connection strings. Only the common string is required. Registration fills an
 * empty core or heavy-load string from it, and an empty activity-metrics string from heavy-load.
 */
using TelnoVik.Talk.Common.CodeAnalyzers.Abstractions;

namespace TelnoVik.Talk.MongoDb.Extensions.Config;

[AllowMutable]
public class MongoDbConfiguration
{
    public string? CoreConnectionString { get; set; }

    public required string CommonConnectionString { get; set; }

    public string? HeavyLoadConnectionString { get; set; }

    public string? ActivityMetricsConnectionString { get; set; }

    public string? WorkflowEngineConnectionString { get; set; }

    public string ?TranscriptConnectionString { get; set; }
}
