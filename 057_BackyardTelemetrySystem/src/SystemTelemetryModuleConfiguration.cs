/*
 * Options for ProcessMonitor, whose period sets how often process metrics are sampled and sent.
 */
using System;

namespace Backyard.Telemetry.System;

[Obsolete("Использовать OpenTelemetry, пример в проекте Backyard.OpenTelemetry.AspNetCore.Sample, будет убрано в v4")]
public class SystemTelemetryModuleConfiguration
{
    /// <summary>
    /// Default 30 sec
    /// </summary>
    public TimeSpan ProcessMetricsCollectionPeriod { get; set; } = TimeSpan.FromSeconds(30);
}
