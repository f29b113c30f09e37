// Stand-in for Backyard.Files.Barrel.BarrelFileStorageModule (not served by any registry): registers the
// Barrel settings and the storage factory built on them.
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Backyard.Files.Barrel;

public class BarrelFileStorageModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddOptions<BarrelModuleConfiguration>();
        dependencies.TryAddSingleton<BarrelFileStorageFactory>();
    }
}
