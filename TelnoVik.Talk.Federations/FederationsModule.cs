// Own assembly TelnoVik.Talk.Federations, which the first commit does not hold; written from its caller (part 025).
using Backyard.Data.MongoDb;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Federations.Configuration;
using TelnoVik.Talk.Federations.Domain;
using TelnoVik.Talk.Federations.Services;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;

namespace TelnoVik.Talk.Federations;

/// <summary>
/// Declares that this module depends on the MongoDB module.
/// </summary>
[DependsOn(typeof(MongoDbModule))]
public class FederationsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        // Maps Federation to the "federations" collection, with a string Id stored as an ObjectId.
        dependencies.TryRegisterMongoMap<Federation, FederationMap>();
        // Each registration is a singleton, so the repository and the service each exist once per
        // container. The service takes the repository through its constructor.
        dependencies.AddSingleton<Backyard.Data.IRepository<Federation>, CoreExtendedRepository<Federation>>();
        dependencies.AddSingleton<IFederationsService, FederationsService>();
    }
}
