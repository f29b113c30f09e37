/*
 * Registers the billing part of the platform with the dependency container. It first adds the
 * ActivationInfo entity and its mapping to the MongoDB context, then registers the billing
 * service, billing client and international store client as singletons. Each singleton comes from
 * a factory that passes RegisterOptOnPremSingleton the interface and two implementation types, so
 * the choice between those types is made when the instance is first resolved, not at registration
 * time.
 */
using Backyard;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Billing.Payments;
using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.GarroRia;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.Billing.Abonents;
using TelnoVik.Talk.Platform.Billing.Authorization;
using TelnoVik.Talk.Platform.Billing.Client;
using TelnoVik.Talk.Platform.Billing.Configuration;
using TelnoVik.Talk.Platform.Billing.Domain;
using TelnoVik.Talk.Platform.Billing.Services;
using TelnoVik.Talk.Platform.Billing.Subscriptions;
using TelnoVik.Talk.Platform.Billing.Tariffs;

namespace TelnoVik.Talk.Platform.Billing
{
    [DependsOn(typeof(GarroRiaModule),
               typeof(BillingAuthorizationModule),
               // Модули, у которых есть зависимости на объекты в биллинге (напрямую или через абонентов.
               // Используется при заведении тестовых данных, чтобы создать подходящие абонентские аккаунты и подписки.
               typeof(BillingSubscriptionsModule),
               typeof(TariffsModule),
               typeof(BillingAbonentsModule),
               typeof(BillingPaymentsModule))]
    public class BillingModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            // The same dependencies collection is captured in the builder callback so the entity
            // registration works against the collection being configured here.
            dependencies.ConfigureMongoDbContext(builder =>
                                                 {
                                                     builder.TryAddEntity<ActivationInfo, ActivationInfoMap>(dependencies);
                                                 });

            // All three registrations follow one pattern: the first type argument is the working
            // implementation and the second is the alternative that RegisterOptOnPremSingleton may
            // return instead.
            dependencies.AddSingleton<IBillingService>(sp => sp.RegisterOptOnPremSingleton<IBillingService, BillingService, NoopBillingService>());
            dependencies.AddSingleton<IBillingClient>(sp => sp.RegisterOptOnPremSingleton<IBillingClient, BillingClient, NotImplementedBillingClient>());
            dependencies.AddSingleton<IInternationalStoreClient>(sp => sp.RegisterOptOnPremSingleton<IInternationalStoreClient, InternationalStoreClient, NotImplementedInternationalStoreClient>());
        }
    }
}
