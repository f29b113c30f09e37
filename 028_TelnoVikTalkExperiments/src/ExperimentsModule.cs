/*
 * Registers the experiment service, its repository and both MongoDB class maps after
 * MongoDbModule, as DependsOn requires. Both services are singletons, so one ExperimentService
 * instance serves every caller; the logger and ITalkInMemoryCache it needs come from registrations
 * made elsewhere.
 */
using Backyard;
using Backyard.Data.MongoDb;
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Experiments.Configuration;
using TelnoVik.Talk.Experiments.Models;
using TelnoVik.Talk.Experiments.Services;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;

namespace TelnoVik.Talk.Experiments;

[DependsOn(typeof(MongoDbModule))]
public class ExperimentsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IExperimentService, ExperimentService>();
        dependencies.AddSingleton<IExtendedRepository<ExperimentInfo>, ExtendedRepository<ExperimentInfo>>();

        dependencies.TryRegisterMongoMap<ExperimentInfo, ExperimentInfoMap>();
        dependencies.TryRegisterMongoMap<Models.Rules.ExperimentRuleBase, ExperimentRuleMap>();
    }
}
