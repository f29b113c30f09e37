/*
 * Module for the Graphite path: TelemetryMetricsService forwards to BackyardGraphiteMetricsSender,
 * and DependsOn declares GraphiteTelemetryModule as a required module.
 */
using Backyard.Modules;
using Backyard.Telemetry.Graphite;

using Microsoft.Extensions.DependencyInjection;

namespace TelnoVik.Talk.TelemetryMetrics;

[DependsOn(typeof(GraphiteTelemetryModule))]
public class TelemetryMetricsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IMetricsSender, BackyardGraphiteMetricsSender>();
        dependencies.AddSingleton<ITelemetryMetricsService, TelemetryMetricsService>();
    }
}
