/*
 * Settings object with one domain caching period in minutes, defaulting to 5.
 */
namespace TelnoVik.Talk.UserDomains.Configuration;

public class DomainCacheConfiguration
{
    public double CacheDomainsPeriodInMinutes { get; set; } = 5;
}
