/*
 * Module for the OpenTelemetry metric path: TelemetryMetricsService forwards to
 * OpenTelemetryMetricsSender, which creates instruments through TalkMeterFactory, all as
 * singletons.
 */
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

namespace TelnoVik.Talk.TelemetryMetrics;

public class OpenTelemetryMetricsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IMetricsSender, OpenTelemetryMetricsSender>();
        dependencies.AddSingleton<ITelemetryMetricsService, TelemetryMetricsService>();
        dependencies.AddSingleton<ITalkMeterFactory, TalkMeterFactory>();
    }
}
