/*
 * Registers resource link support with dependency injection: a MongoDB class map for ResourceLink,
 * then a singleton repository for it and a singleton link service.
 */
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Resources.Entities;
using TelnoVik.Talk.Resources.Maps;
using TelnoVik.Talk.Resources.Services;

namespace TelnoVik.Talk.Resources;

public class ResourceModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.TryRegisterMongoMap<ResourceLink, ResourceLinkMap>();
        dependencies.AddSingleton<IExtendedRepository<ResourceLink>, ExtendedRepository<ResourceLink>>();
        // With singleton lifetime, one service instance is shared by every consumer resolved from
        // the container.
        dependencies.AddSingleton<IResourceLinkService, ResourceLinkService>();
    }
}
