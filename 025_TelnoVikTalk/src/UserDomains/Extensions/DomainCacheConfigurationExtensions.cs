/*
 * Registers DomainCacheConfiguration options filled from the "DomainCache" configuration section,
 * and also exposes the options value itself as a singleton.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

using TelnoVik.Talk.UserDomains.Configuration;

namespace TelnoVik.Talk.UserDomains.Extensions
{
    public static class DomainCacheConfigurationExtensions
    {
        public static IServiceCollection AddDomainCacheSettings(this IServiceCollection dependencies, IConfiguration configuration, double defaultCachePeriodInMinutes = 5d)
        {
            var section = configuration.GetSection("DomainCache");

            dependencies.AddOptions<DomainCacheConfiguration>().Configure(opts =>
            {
                // When PeriodInMinutes is absent, the value falls back to
                // defaultCachePeriodInMinutes, which is 5 unless the caller passes another.
                opts.CacheDomainsPeriodInMinutes = section.GetValue("PeriodInMinutes", defaultCachePeriodInMinutes);
            });

            // Consumers can inject DomainCacheConfiguration directly; it is read from IOptions
            // once and then reused.
            dependencies.AddSingleton(sp => sp.GetRequiredService<IOptions<DomainCacheConfiguration>>().Value);

            return dependencies;
        }
    }
}
