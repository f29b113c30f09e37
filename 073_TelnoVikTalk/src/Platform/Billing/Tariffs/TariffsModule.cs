/*
 * Registers the tariff Mongo mapping plus the tariff repository, service and cached service as
 * singletons, after the Mongo module it depends on.
 */
using Backyard.Data.MongoDb;
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.Billing.Tariffs.Configuration;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Services;

namespace TelnoVik.Talk.Platform.Billing.Tariffs;

[DependsOn(typeof(MongoDbModule))]
public class TariffsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.TryRegisterMongoMap<Tariff, TariffMap>();
        dependencies.AddSingleton<ITariffsRepository, TariffsRepository>();
        // This separate registration makes the container build a second TariffsRepository
        // singleton for IExtendedRepository, not the instance resolved for ITariffsRepository.
        dependencies.AddSingleton<IExtendedRepository<Tariff>, TariffsRepository>();
        dependencies.AddSingleton<ITariffsService, TariffsService>();
        dependencies.AddSingleton<ICachedTariffsService, CachedTariffsService>();
    }
}
