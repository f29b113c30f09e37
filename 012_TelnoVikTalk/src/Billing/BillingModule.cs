/*
 * Wires billing into the dependency container: the ActivationInfo entity is added to the MongoDB
 * context with its ActivationInfoMap, and the billing service and billing client are registered as
 * singletons, each through RegisterOptOnPremSingleton given an interface, a working type and a
 * second fallback type.
 */
using Backyard.Data;
using Backyard.Data.MongoDb;
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Platform.Billing.Authorization;
using TelnoVik.Talk.Billing.Client;
using TelnoVik.Talk.Billing.Configuration;
using TelnoVik.Talk.Billing.Domain;
using TelnoVik.Talk.Billing.Subscriptions;
using TelnoVik.Talk.Billing.Subscriptions.Services;
using TelnoVik.Talk.Billing.Tariffs;
using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.GarroRia;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;

namespace TelnoVik.Talk.Billing
{
    [DependsOn(typeof(GarroRiaModule), typeof(BillingAuthorizationModule), typeof(BillingSubscriptionsModule), typeof(TariffsModule))]
    public class BillingModule : Module
    {
        public override void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.ConfigureMongoDbContext(builder => builder.TryAddEntity<ActivationInfo, ActivationInfoMap>(dependencies));
            // The factory runs on first resolution, so the choice between the two types is made
            // then, with the built provider at hand.
            dependencies.AddSingleton<IBillingService>(sp => sp.RegisterOptOnPremSingleton<IBillingService, BillingService, NoopBillingService>());
            dependencies.AddSingleton(sp => sp.RegisterOptOnPremSingleton<IBillingClient, BillingClient, NotImplementedBillingClient>());
        }
    }
}
