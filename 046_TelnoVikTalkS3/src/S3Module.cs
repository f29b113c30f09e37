/*
 * Registers the storage factory with dependency injection, so callers build storages per
 * configuration.
 */
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

namespace TelnoVik.Talk.S3;

public class S3Module : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        // The factory holds no state, so one shared instance is enough.
        dependencies.AddSingleton<IS3StorageFactory, S3StorageFactory>();
    }
}
