/*
 * Registers BillingConfiguration bound from the Billing configuration section through the
 * project's AddOptions helper, returning the collection so registrations can be chained.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Platform.Billing.Common.Configuration;

namespace TelnoVik.Talk.Platform.Billing.Extensions;

public static class BillingConfigurationExtensions
{
    public static IServiceCollection AddBillingSettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        return dependencies.AddOptions<BillingConfiguration>(configuration, "Billing");
    }
}
