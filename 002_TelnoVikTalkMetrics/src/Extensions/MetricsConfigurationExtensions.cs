/*
 * Registers MetricsConfiguration through the shared AddOptions extension with the section name
 * "Metric". It returns the same collection so registrations can be chained.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Metrics.Configuration;

namespace TelnoVik.Talk.Metrics.Extensions;

public static class MetricsConfigurationExtensions
{
    public static IServiceCollection AddMetricsSettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        dependencies.AddOptions<MetricsConfiguration>(configuration: configuration, section: "Metric");
        return dependencies;
    }
}
