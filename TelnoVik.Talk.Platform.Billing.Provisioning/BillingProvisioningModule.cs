// Own assembly TelnoVik.Talk.Platform.Billing.Provisioning, which the first commit does not hold; written from its caller (part 054).
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.GarroRia;
using TelnoVik.Talk.Platform.Billing.Provisioning.Client;

namespace TelnoVik.Talk.Platform.Billing.Provisioning;

[DependsOn(typeof(GarroRiaModule))]
public class BillingProvisioningModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IBillingProvisioningClient, BillingProvisioningClient>();
    }
}
