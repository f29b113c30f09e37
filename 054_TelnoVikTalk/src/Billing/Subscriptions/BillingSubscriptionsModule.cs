/*
 * Registers the subscription maker, service and repository as singletons in the container, and
 * maps the subscription and pending-activation entities into the MongoDB context, which the
 * repository and the maker then read and write.
 */
using TelnoVik.Talk.Billing.Subscriptions.Configuration;
using TelnoVik.Talk.Billing.Subscriptions.Services;
using TelnoVik.Talk.Billing.Tariffs;

using Backyard.Data.MongoDb;
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;

namespace TelnoVik.Talk.Billing.Subscriptions
{
    /// <summary>
    /// The module runs after the MongoDB and tariffs modules, because the maker resolves tariffs
    /// and both entities need the Mongo context.
    /// </summary>
    [DependsOn(typeof(MongoDbModule), typeof(TariffsModule))]
    public class BillingSubscriptionsModule : Module
    {
        public override void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies
                .AddSingleton<IBillingSubscriptionMaker, BillingSubscriptionMaker>()
                .AddSingleton<IBillingSubscriptionsService, BillingSubscriptionsService>()
                .AddSingleton<IBillingSubscriptionsRepository, BillingSubscriptionsRepository>()
                .ConfigureMongoDbContext(builder =>
                {
                    builder.TryAddEntity<Domain.BillingSubscription, BillingSubscriptionMap>(dependencies);
                    builder.TryAddEntity<Domain.PendingActivationSubscriptionInfo, PendingActivationSubscriptionInfoMap>(dependencies);
                });
        }
    }
}
