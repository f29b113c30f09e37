/*
 * Registers RegistryAppHostConfiguration options through the shared AddOptions overload, pointed
 * at the "RegistryAppHost" configuration section.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.UserDomains.Configuration;

namespace TelnoVik.Talk.UserDomains.Extensions
{
    public static class RegistryAppHostConfigurationExtension
    {
        public static IServiceCollection AddRegistryAppHostSettings(this IServiceCollection dependencies, IConfiguration configuration)
        {
            return dependencies.AddOptions<RegistryAppHostConfiguration>(configuration, "RegistryAppHost");
        }
    }
}
