// Own assembly TelnoVik.Talk.Platform.Billing.Orders, which the first commit does not hold; written from its caller (part 054).
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.GarroRia;
using TelnoVik.Talk.Platform.Billing.Orders.Client;

namespace TelnoVik.Talk.Platform.Billing.Orders;

[DependsOn(typeof(GarroRiaModule))]
public class BillingOrdersModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IBillingOrdersApiClient, BillingOrdersApiClient>();
    }
}
