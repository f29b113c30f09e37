/*
 * Starts a Prometheus metric server on the given port, except when EnvironmentSettings reports a
 * functional tests runner.
 */
using Microsoft.Extensions.DependencyInjection;

using Prometheus;

using TelnoVik.Talk.Common.Configuration;

namespace TelnoVik.Talk.TelemetryMetrics;

public static class TelemetryMetricsExtension
{
    public static IServiceCollection AddPrometheusServer(this IServiceCollection dependencies, ushort port)
    {
        if (EnvironmentSettings.IsFunctionalTestsRunner())
            return dependencies;

        return dependencies.AddMetricServer(options =>
        {
            options.Port = port;
        });
    }
}
