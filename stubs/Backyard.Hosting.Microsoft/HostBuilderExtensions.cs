// Stand-in for Backyard.Hosting.Microsoft (Backyard on Microsoft.Extensions.Hosting, not served by any registry):
// UseBackyard<TRootModule>() loads the module graph from the root module through [DependsOn], each module once,
// dependencies first, and lets every module register its services (and hosted services) in the host's container.
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Backyard.Hosting.Microsoft;

public static class HostBuilderExtensions
{
    public static IHostBuilder UseBackyard<TRootModule>(this IHostBuilder hostBuilder)
        where TRootModule : IModule
    {
        return hostBuilder.ConfigureServices((_, services) => services.AddBackyardModules(typeof(TRootModule)));
    }

    private static IServiceCollection AddBackyardModules(this IServiceCollection services, Type rootModule)
    {
        foreach (var moduleType in ModuleGraph.Resolve(rootModule))
        {
            var module = (IModule)Activator.CreateInstance(moduleType, nonPublic: true)!;
            module.ConfigureDependencies(services);
        }

        return services;
    }
}
