/*
 * Registers ActorsService as the single shared IActorsService. The DependsOn list declares the
 * MongoDB, users, user-domain and domain-application modules, whose services the actor service
 * takes in its constructor.
 */
using Backyard;
using Backyard.Data.MongoDb;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Actors.Services;
using TelnoVik.Talk.Platform.UserDomains;
using TelnoVik.Talk.Platform.UserDomains.Applications;
using TelnoVik.Talk.Platform.Users;

namespace TelnoVik.Talk.Actors;

[DependsOn(typeof(MongoDbModule),
           typeof(UsersModule),
           typeof(UserDomainsModule),
           typeof(DomainApplicationsModule))]
public class ActorsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IActorsService, ActorsService>();
    }
}
