/*
 * Registers both settings classes for dependency injection, reading each from its own named
 * configuration section.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.GarroRia.Configuration;

namespace TelnoVik.Talk.GarroRia.Extensions;

public static class PortalServiceConfigurationExtensions
{
    public static IServiceCollection AddPortalServiceSettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        // Section names must match the configuration keys; the case differs from the class name
        // here, which works because Microsoft configuration keys are case-insensitive.
        return dependencies.AddOptions<PortalServiceConfiguration>(configuration, "PortalSettings").AddOptions<ClickHouseConfiguration>(configuration, "ClickhouseSettings");
    }
}
