/*
 * Registers the tariff components with dependency injection once MongoDbModule is set up. It first
 * adds the Mongo class map for Tariff. It then adds the repositories, the service and the caching
 * service, all as singletons.
 */
using Backyard.Data.MongoDb;
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Billing.Tariffs.Configuration;
using TelnoVik.Talk.Billing.Tariffs.Domain;
using TelnoVik.Talk.Billing.Tariffs.Services;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;

namespace TelnoVik.Talk.Billing.Tariffs;

[DependsOn(typeof(MongoDbModule))]
public class TariffsModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
        base.ConfigureDependencies(dependencies);
        dependencies.TryRegisterMongoMap<Tariff, TariffMap>();
        // As a singleton, the caching service keeps a single lastUpdated. Its cache and semaphore
        // are static, so they are shared regardless.
        dependencies
            .AddSingleton<ITariffsRepository, TariffsRepository>()
            .AddSingleton<IExtendedRepository<Tariff>, CoreExtendedRepository<Tariff>>()
            .AddSingleton<ITariffsService, TariffsService>()
            .AddSingleton<ICachedTariffsService, CachedTariffsService>();
    }
}
