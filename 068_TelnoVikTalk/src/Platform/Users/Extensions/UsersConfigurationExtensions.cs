/*
 * Registers three keyed memory caches for user lookups by id, by email and by key. Each is added
 * from the same configuration and passed 30000.
 */
using JetBrains.Annotations;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.DistributedCache.Extensions;

namespace TelnoVik.Talk.Platform.Users.Extensions;

public static class UsersConfigurationExtensions
{
    public static IServiceCollection AddUsersSettings([NotNull] this IServiceCollection dependencies, [NotNull] IConfiguration configuration)
    {
        // Each call returns the collection, so the registrations chain. The key strings are what
        // the caches are later resolved by.
        return dependencies.AddKeyedMemoryCache(configuration, "UsersServiceById", 30000L)
                           .AddKeyedMemoryCache(configuration, "UsersServiceByEmail", 30000L)
                           .AddKeyedMemoryCache(configuration, "UsersServiceByKey", 30000L);
    }
}
