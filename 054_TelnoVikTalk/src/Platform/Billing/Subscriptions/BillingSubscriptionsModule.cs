/*
 * Wires the billing-subscriptions feature into dependency injection. It registers the subscription
 * maker, service, messenger service and repository as singletons, and adds MongoDB mappings for
 * subscriptions, pending-activation records and the buyer hierarchy. Dependencies on other modules
 * are declared through the attribute.
 */
using Backyard.Data.MongoDb;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Platform.Billing.Abonents;
using TelnoVik.Talk.Platform.Billing.Orders;
using TelnoVik.Talk.Platform.Billing.Provisioning;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Configuration;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain.SubscriptionBuyer;
using TelnoVik.Talk.Platform.Billing.Subscriptions.ManualSubscription;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Services;
using TelnoVik.Talk.Platform.Billing.Tariffs;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Focus;
using TelnoVik.Talk.Focus.Client;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions
{
    /// <summary>
    /// Every type listed here is declared as a module this one relies on, so their registrations
    /// sit alongside the services below.
    /// </summary>
    [DependsOn(typeof(MongoDbModule),
               typeof(TariffsModule),
               typeof(BillingProvisioningModule),
               typeof(BillingAbonentsModule),
               typeof(BillingOrdersModule),
               typeof(FocusModule),
               typeof(CommonModule)
               )]
    public class BillingSubscriptionsModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.AddSingleton<IBillingSubscriptionMaker, BillingSubscriptionMaker>();

            dependencies.AddSingleton<IBillingSubscriptionsService, BillingSubscriptionsService>();
            dependencies.AddSingleton<IBillingSubscriptionsRepository, BillingSubscriptionsRepository>();

            // The map registered for the abstract SubscriptionBuyerBase covers the person,
            // individual and legal buyer subclasses that the maker stores on each subscription.
            // PendingActivationSubscriptionInfo is the entity that the maker reads and updates
            // through its IRepository dependency.
            dependencies
                .TryRegisterMongoMap<SubscriptionBuyerBase, SubscriptionBuyerMap>()
                .ConfigureMongoDbContext(
                    builder =>
                    {
                        builder.TryAddEntity<BillingSubscription, BillingSubscriptionMap>(dependencies);
                        builder.TryAddEntity<PendingActivationSubscriptionInfo, PendingActivationSubscriptionInfoMap>(dependencies);
                    });
            
            dependencies.AddSingleton<IMessengerSubscriptionService, MessengerSubscriptionService>();
        }
    }
}
