// Stand-in for Backyard.Data.MongoDb.MongoDbModule (not served by any registry): the module the data modules
// depend on; it provides the client factory the contexts are made with.
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Backyard.Data.MongoDb;

public class MongoDbModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.TryAddSingleton<IMongoClientFactory, MongoClientFactory>();
    }
}
