/*
 * Registers BillingConfiguration as options by passing the section name "Billing" to the
 * AddOptions helper, and returns the collection so calls can be chained.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Billing.Common.Configuration;
using TelnoVik.Talk.Common.Extensions;

namespace TelnoVik.Talk.Billing.Extensions;

public static class BillingConfigurationExtensions
{
    public static IServiceCollection AddBillingSettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        return dependencies.AddOptions<BillingConfiguration>(configuration, "Billing");
    }
}
