/*
 * Registers KStoreConfiguration as options by passing the section name "KStore" to the AddOptions
 * helper, and returns the collection so calls can be chained.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Billing.Configuration;
using TelnoVik.Talk.Common.Extensions;

namespace TelnoVik.Talk.Billing.Extensions;

public static class KStoreConfigurationExtensions
{
    public static IServiceCollection AddKStoreSettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        return dependencies.AddOptions<KStoreConfiguration>(configuration, "KStore");
    }
}
