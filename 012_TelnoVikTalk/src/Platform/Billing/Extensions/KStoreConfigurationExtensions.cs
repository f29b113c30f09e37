/*
 * Registers two option types in one call: KStoreConfiguration from the KStore section and
 * InternationalStoreConfiguration from the InternationalStore section, through the project's
 * AddOptions helper.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Platform.Billing.Configuration;

namespace TelnoVik.Talk.Platform.Billing.Extensions;

public static class KStoreConfigurationExtensions
{
    public static IServiceCollection AddKStoreSettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        return dependencies
               .AddOptions<KStoreConfiguration>(configuration, "KStore")
               .AddOptions<InternationalStoreConfiguration>(configuration, "InternationalStore");
    }
}
