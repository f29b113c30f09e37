/*
 * Wires the telemetry metrics services into dependency injection as singletons, after the Graphite
 * telemetry module, which the DependsOn attribute names as a prerequisite.
 */
using Backyard.Modules;
using Backyard.Telemetry.Graphite;

using Microsoft.Extensions.DependencyInjection;

namespace TelnoVik.Talk.TelemetryMetrics;

[DependsOn(typeof(GraphiteTelemetryModule))]
public class PrometheusMetricsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IMetricsSender, PrometheusMetricsSender>();
        dependencies.AddSingleton<ITelemetryMetricsService, TelemetryMetricsService>();
        dependencies.AddSingleton<IPrometheusMetricService, PrometheusMetricService>();
    }
}
