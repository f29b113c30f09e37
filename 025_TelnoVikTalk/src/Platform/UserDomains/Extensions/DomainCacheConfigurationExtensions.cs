/*
 * Registers DomainCacheConfiguration from the DomainCache section, where PeriodInMinutes falls
 * back to the given default of 5 minutes when absent. The resolved value is also exposed as a
 * plain singleton.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using TelnoVik.Talk.Platform.UserDomains.Configuration;

namespace TelnoVik.Talk.Platform.UserDomains.Extensions;

public static class DomainCacheConfigurationExtensions
{
    public static IServiceCollection AddDomainCacheSettings(this IServiceCollection dependencies, IConfiguration configuration, double defaultCachePeriodInMinutes = 5)
    {
        var section = configuration.GetSection("DomainCache");

        dependencies.AddOptions<DomainCacheConfiguration>()
                    .Configure(opts => opts.CacheDomainsPeriodInMinutes = section.GetValue("PeriodInMinutes", defaultCachePeriodInMinutes));

        // Lets consumers take the configuration object directly; the options value is read once,
        // when the singleton is first resolved.
        dependencies.AddSingleton(sp => sp.GetRequiredService<IOptions<DomainCacheConfiguration>>().Value);
        return dependencies;
    }
}
