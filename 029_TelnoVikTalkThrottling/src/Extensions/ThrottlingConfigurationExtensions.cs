/*
 * Registers ThrottlingConfiguration as options from the configuration section named "Throttling"
 * through the common AddOptions extension, returning the same service collection so calls can
 * chain.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Throttling.Configuration;

namespace TelnoVik.Talk.Throttling.Extensions
{
    public static class ThrottlingConfigurationExtensions
    {
        public static IServiceCollection AddThrottlingSettings(this IServiceCollection dependencies,
                                                               IConfiguration configuration)
        {
            dependencies.AddOptions<ThrottlingConfiguration>(configuration, "Throttling");
            return dependencies;
        }
    }
}
