// Own assembly TelnoVik.Talk.Platform.Billing.Abonents, which the first commit does not hold; written from its callers (parts 012 and 054).
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.GarroRia;
using TelnoVik.Talk.Platform.Billing.Abonents.Client;

namespace TelnoVik.Talk.Platform.Billing.Abonents;

[DependsOn(typeof(GarroRiaModule))]
public class BillingAbonentsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IBillingAbonentsClient, BillingAbonentsClient>();
    }
}
