/*
 * Wires the user-domains module into dependency injection: MongoDB class maps for domains, their
 * addresses and the settings objects stored inside them, a unique index on address URLs, and the
 * singleton services that generate, load, enrich and cache domains. Every service is a singleton,
 * so each instance is shared by all callers for the application's lifetime and must not hold
 * per-request state. DomainsCache and DomainUrlGenerator both depend on the IUserDomainsService
 * registered here, and the DependsOn attribute lists the billing, tariff and federation modules
 * this one needs.
 */
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using MongoDB.Driver;
using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.Federations;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.Billing;
using TelnoVik.Talk.Platform.Billing.Subscriptions;
using TelnoVik.Talk.Platform.Billing.Tariffs;
using TelnoVik.Talk.Platform.UserDomains.Configuration;
using TelnoVik.Talk.Platform.UserDomains.Configuration.Calendar;
using TelnoVik.Talk.Platform.UserDomains.Data;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Platform.UserDomains.Services.AddressesAccessors;
using TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers;
using TelnoVik.Talk.Platform.UserDomains.Services.SubscriptionsCache;
using ISubscriptionsCacheMaker = TelnoVik.Talk.Platform.UserDomains.Services.SubscriptionsCache.ISubscriptionsCacheMaker;

namespace TelnoVik.Talk.Platform.UserDomains;

[DependsOn(typeof(BillingSubscriptionsModule), typeof(TariffsModule), typeof(BillingModule), typeof(FederationsModule))]
public class UserDomainsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.TryRegisterMongoMap<CalendarIntegrationSettings, CalendarIntegrationSettingsMap>();
        dependencies.TryRegisterMongoMap<TalkCalendarIntegrationSettings, TalkCalendarIntegrationSettingsMap>();
        dependencies.TryRegisterMongoMap<ExternalCalendarIntegrationSettings, ExternalCalendarIntegrationSettingsMap>();
        dependencies.TryRegisterMongoMap<EwsCalendarIntegrationSettings, EwsCalendarIntegrationSettingsMap>();
        dependencies.TryRegisterMongoMap<DeepFakeDetectorFeatureSettings, DeepFakeDetectorFeatureSettingsMap>();
        dependencies.TryRegisterMongoMap<CalDavIntegrationSettings, CalDavIntegrationSettingsMap>();
        dependencies.TryRegisterMongoMap<DomainFeatures, DomainFeaturesMap>();
        dependencies.TryRegisterMongoMap<DomainFeatureOptions, DomainFeatureOptionsMap>();
        dependencies.TryRegisterMongoMap<UserPropertyType, UserPropertyTypeMap>();
        dependencies.TryRegisterMongoMap<EncryptionKey, EncryptionKeyMap>();
        dependencies.TryRegisterMongoMap<UserDomain, UserDomainMap>();
        dependencies.TryRegisterMongoMap<UserDomainAddress, UserDomainAddressMap>();
        // One domain an address: another domain's write of it fails (Create removes that domain again, a new primary
        // address is refused as in use).
        dependencies.AddUniqueIndex<UserDomainAddress, CoreMongoContext>(Builders<UserDomainAddress>.IndexKeys.Ascending(x => x.Url));

        dependencies.AddSingleton<IUserDomainsService, UserDomainsService>();
        dependencies.AddSingleton<IDomainUrlGenerator, DomainUrlGenerator>();
        dependencies.AddSingleton<IMessengerTariffService, MessengerTariffService>();
        dependencies.AddSingleton<IUserDomainRepository, UserDomainRepository>();
        // NewSubscriptionsFeaturesDomainEnricher is registered here under
        // INewDomainFeaturesEnricher and again below as an IDomainEnricher through a factory;
        // these are separate registrations.
        dependencies.AddSingleton<INewDomainFeaturesEnricher, NewSubscriptionsFeaturesDomainEnricher>();
        // IDomainEnricher is registered seven times: a consumer taking
        // IEnumerable<IDomainEnricher> receives all seven in this order, while one asking for a
        // single IDomainEnricher gets the last, DependentFeaturesDomainEnricher. Each factory line
        // passes a real enricher and NoopDomainEnricher to RegisterOptOnPremSingleton, so
        // reordering or removing lines changes which enrichers a consumer sees and in what
        // sequence.
        dependencies.AddSingleton<IDomainEnricher>(sp => sp.RegisterOptOnPremSingleton<IDomainEnricher, SubscriptionsCacheDomainEnricher, NoopDomainEnricher>());
        dependencies.AddSingleton<IDomainEnricher>(sp => sp.RegisterOptOnPremSingleton<IDomainEnricher, SubscriptionsFeaturesDomainEnricher, NoopDomainEnricher>());
        dependencies.AddSingleton<IDomainEnricher>(sp => sp.RegisterOptOnPremSingleton<IDomainEnricher, NewSubscriptionsFeaturesDomainEnricher, NoopDomainEnricher>());
        dependencies.AddSingleton<IDomainEnricher, PresentationsStorageSizeDomainEnricher>();
        dependencies.AddSingleton<IDomainEnricher>(sp => sp.RegisterOptOnPremSingleton<IDomainEnricher, StreamParamsDomainEnricher, NoopDomainEnricher>());
        dependencies.AddSingleton<IDomainEnricher>(sp => sp.RegisterOptOnPremSingleton<IDomainEnricher, InternationalFeaturesDomainEnricher, NoopDomainEnricher>());
        dependencies.AddSingleton<IDomainEnricher, DependentFeaturesDomainEnricher>();
        dependencies.AddSingleton<IStreamTariffDatesApplier, StreamTariffDatesApplier>();
        // The using alias at the top fixes ISubscriptionsCacheMaker to the interface from the
        // SubscriptionsCache namespace, so that is the service type registered here.
        dependencies.AddSingleton<ISubscriptionsCacheMaker>(sp => sp.RegisterOptOnPremSingleton<ISubscriptionsCacheMaker, SubscriptionsCacheMaker, NoopSubscriptionsCacheMaker>());

        dependencies.AddSingleton<IManualSubscriptionsCreator, ManualSubscriptionsCreator>();
        
        // CoreExtendedRepository<UserDomainAddress> is registered separately under
        // IExtendedRepository and Backyard's IRepository; with type-based AddSingleton each
        // registration builds its own instance, so the two interfaces resolve to different
        // objects.
        dependencies.AddSingleton<IExtendedRepository<UserDomainAddress>, CoreExtendedRepository<UserDomainAddress>>();
        dependencies.AddSingleton<Backyard.Data.IRepository<UserDomainAddress>, CoreExtendedRepository<UserDomainAddress>>();
        dependencies.AddSingleton<Backyard.Data.IRepository<UserDomain>, CoreExtendedRepository<UserDomain>>();
        dependencies.AddSingleton<IDomainExternalAddressesAccessor, FederationDomainExternalAddressesAccessor>();
        // As a singleton, DomainsCache shares its one-minute entries across every caller in the
        // process.
        dependencies.AddSingleton<IDomainsCache, DomainsCache>();
    }
}
