/*
 * Holds the domain caching period in minutes, which defaults to 5.
 */
using TelnoVik.Talk.Common.CodeAnalyzers.Abstractions;

namespace TelnoVik.Talk.Platform.UserDomains.Configuration;

public class DomainCacheConfiguration
{
    [AllowMutable(null)]
    public double CacheDomainsPeriodInMinutes { get; set; } = 5;
}
