// Own assembly TelnoVik.Talk.Billing.Payments, which the first commit does not hold; written from its caller (part 012).
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Billing.Payments.Client;

namespace TelnoVik.Talk.Billing.Payments;

public class BillingPaymentsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IBillingPaymentsClient, BillingPaymentsClient>();
    }
}
