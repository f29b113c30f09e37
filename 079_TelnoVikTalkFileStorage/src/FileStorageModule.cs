/*
 * Registers FileStorageFactory as the single IFileStorageFactory for the application; the
 * DependsOn attribute lists the modules this one relies on, including the Barrel file storage
 * module.
 */
using Backyard.Files.Barrel;
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common;

using TelnoVik.Talk.Platform.UserDomains;

namespace TelnoVik.Talk.FileStorage
{
    // ReSharper disable once UnusedType.Global
    [DependsOn(
        typeof(CommonModule),
        typeof(UserDomainsModule),
        typeof(BarrelFileStorageModule)
    )]
    public class FileStorageModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.AddSingleton<IFileStorageFactory, FileStorageFactory>();
        }
    }
}
