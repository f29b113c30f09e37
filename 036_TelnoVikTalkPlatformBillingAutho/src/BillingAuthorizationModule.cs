/*
 * Registers IBillingAuthorizationClient as a singleton built by RegisterOptOnPremSingleton from
 * the service provider. Both the API-backed BillingAuthorizationClient and the always-throwing
 * NotImplementedBillingAuthorizationClient are passed as type arguments, and the module declares
 * GarroRiaModule as a dependency.
 */
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.GarroRia;
using TelnoVik.Talk.Platform.Billing.Authorization.Client;
using TelnoVik.Talk.Common.Configuration;

namespace TelnoVik.Talk.Platform.Billing.Authorization
{
    [DependsOn(typeof(GarroRiaModule))]
    public class BillingAuthorizationModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.AddSingleton(sp => sp.RegisterOptOnPremSingleton<
                IBillingAuthorizationClient,
                BillingAuthorizationClient,
                NotImplementedBillingAuthorizationClient>());
        }
    }
}
