/*
 * Registers the resource access service provider as one shared instance for the container when the
 * module configures dependencies.
 */
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Resources.Services;

namespace TelnoVik.Talk.Resources;

public class ResourcesModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IResourceAccessServiceProvider, ResourceAccessServiceProvider>();
    }
}
