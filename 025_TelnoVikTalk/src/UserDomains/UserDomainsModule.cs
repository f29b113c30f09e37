/*
 * Wires the user-domain services into the container. It registers Mongo maps for settings types,
 * the domain repository, the URL generator and the domain service, the enrichers and the
 * subscriptions cache maker, the Mongo entities for domains, email restrictions and addresses,
 * generic repositories, and FutureFeaturesMaker. Every registration is a singleton.
 * DomainUrlGenerator draws on the domain service registered here, and FutureFeaturesMaker receives
 * the whole enricher list.
 */
using Backyard.Data;
using Backyard.Data.Extensions;
using Backyard.Data.MongoDb;
using Backyard.Modules;

using MongoDB.Driver;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Billing;
using TelnoVik.Talk.Billing.Subscriptions;
using TelnoVik.Talk.Billing.Tariffs;
using TelnoVik.Talk.UserDomains.Configuration;
using TelnoVik.Talk.UserDomains.Configuration.Calendar;
using TelnoVik.Talk.UserDomains.Data;
using TelnoVik.Talk.UserDomains.Domain;
using TelnoVik.Talk.UserDomains.Services;
using TelnoVik.Talk.UserDomains.Services.DomainEnrichers;
using TelnoVik.Talk.UserDomains.Services.SubscriptionsCache;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Common.Configuration;

namespace TelnoVik.Talk.UserDomains
{
    [DependsOn(typeof(BillingSubscriptionsModule), typeof(TariffsModule), typeof(BillingModule))]
    public class UserDomainsModule : Module
    {
        public override void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies
                .TryRegisterMongoMap<EncryptionKey, EncryptionKeyMap>()
                .TryRegisterMongoMap<UserPropertyType, UserPropertyTypeMap>()
                .TryRegisterMongoMap<DomainFeatures, DomainFeaturesMap>()
                .TryRegisterMongoMap<CalDavIntegrationSettings, CalDavIntegrationSettingsMap>()
                .TryRegisterMongoMap<EwsCalendarIntegrationSettings, EwsCalendarIntegrationSettingsMap>()
                .TryRegisterMongoMap<ExternalCalendarIntegrationSettings, ExternalCalendarIntegrationSettingsMap>()
                .TryRegisterMongoMap<TalkCalendarIntegrationSettings, TalkCalendarIntegrationSettingsMap>()
                .TryRegisterMongoMap<StaffCalendarIntegrationSettings, StaffCalendarIntegrationSettingsMap>()
                .TryRegisterMongoMap<CalendarIntegrationSettings, CalendarIntegrationSettingsMap>()
                .TryRegisterMongoMap<FeatureSettings, FeatureSettingsMap>();

            dependencies.AddSingleton<IUserDomainRepository, UserDomainRepository>();

            dependencies.AddSingleton<IDomainUrlGenerator, DomainUrlGenerator>();

            dependencies.AddSingleton<IUserDomainsService, UserDomainsService>();

            // Each IDomainEnricher registration is added to the list that FutureFeaturesMaker
            // receives, and the container returns them in registration order. Reordering these
            // lines therefore changes the order in which enrichers modify the features. These
            // factory registrations leave the choice between the named enricher and
            // NoopDomainEnricher to RegisterOptOnPremSingleton.
            dependencies.AddSingleton<IDomainEnricher>(sp => sp.RegisterOptOnPremSingleton<IDomainEnricher, SubscriptionsCacheDomainEnricher, NoopDomainEnricher>());
            dependencies.AddSingleton<IDomainEnricher>(sp => sp.RegisterOptOnPremSingleton<IDomainEnricher, SubscriptionsFeaturesDomainEnricher, NoopDomainEnricher>());
            // Registered directly, without a factory, so this enricher is used with no
            // environment-based choice.
            dependencies.AddSingleton<IDomainEnricher, PresentationsStorageSizeDomainEnricher>();
            dependencies.AddSingleton<IDomainEnricher>(sp => sp.RegisterOptOnPremSingleton<IDomainEnricher, StreamParamsDomainEnricher, NoopDomainEnricher>());
            // Same factory pattern as the enrichers, with NoopSubscriptionsCacheMaker as the
            // alternative.
            dependencies.AddSingleton<ISubscriptionsCacheMaker>(sp => sp.RegisterOptOnPremSingleton<ISubscriptionsCacheMaker, SubscriptionsCacheMaker, NoopSubscriptionsCacheMaker>());

            dependencies.ConfigureMongoDbContext(
                builder =>
                {
                    // The entity maps are passed the same service collection, so they are added
                    // inside the Mongo context configuration rather than in the map chain above.
                    builder
                        .TryAddEntity<UserDomain, UserDomainMap>(dependencies)
                        .TryAddEntity<UserDomainEmailsRestrict, UserDomainEmailsRestrictMap>(dependencies)
                        .TryAddEntity<UserDomainAddress, UserDomainAddressMap>(dependencies);
                });

            // These are separate singleton registrations, so
            // IExtendedRepository<UserDomainAddress> and IRepository<UserDomainAddress> resolve to
            // two distinct CoreExtendedRepository instances.
            dependencies.AddSingleton<IExtendedRepository<UserDomainAddress>, CoreExtendedRepository<UserDomainAddress>>();
            dependencies.AddSingleton<IRepository<UserDomainAddress>, CoreExtendedRepository<UserDomainAddress>>();
            // UserDomain is registered here only as IRepository, not as IExtendedRepository.
            dependencies.AddSingleton<IRepository<UserDomain>, CoreExtendedRepository<UserDomain>>();

            // Registered by its concrete type, and its constructor receives all IDomainEnricher
            // registrations above as one enumerable.
            dependencies.AddSingleton<FutureFeaturesMaker>();
        }
    }
}
