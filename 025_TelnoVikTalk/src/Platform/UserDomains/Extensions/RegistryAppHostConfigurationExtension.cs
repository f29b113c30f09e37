/*
 * Registers RegistryAppHostConfiguration options by passing the configuration and the
 * "RegistryAppHost" section name to a shared AddOptions helper, then returns the collection for
 * chaining.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Configuration;

namespace TelnoVik.Talk.Platform.UserDomains.Extensions;

public static class RegistryAppHostConfigurationExtension
{
    public static IServiceCollection AddRegistryAppHostSettings(this IServiceCollection dependencies, IConfiguration configuration)
        => dependencies.AddOptions<RegistryAppHostConfiguration>(configuration, "RegistryAppHost");
}
