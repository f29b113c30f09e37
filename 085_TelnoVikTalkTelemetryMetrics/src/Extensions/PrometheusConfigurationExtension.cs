/*
 * Registers the Prometheus settings on the service collection by handing the configuration and the
 * section key "Telemetry" to the shared AddOptions helper.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.TelemetryMetrics.Configuration;

namespace TelnoVik.Talk.TelemetryMetrics.Extensions;

public static class PrometheusConfigurationExtension
{
    public static IServiceCollection AddPrometheusSettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        return dependencies.AddOptions<PrometheusConfiguration>(configuration, "Telemetry");
    }
}
