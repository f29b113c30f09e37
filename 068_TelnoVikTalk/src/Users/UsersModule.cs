/*
 * Wires the users feature into dependency injection. It registers Mongo mappings for UserInfo and
 * UserContact and adds the User entity with its map to the Mongo context. It then registers each
 * user service and both repositories as singletons.
 */
using Backyard.Data;
using Backyard.Data.MongoDb;
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Users.Configuration;
using TelnoVik.Talk.Users.Data;
using TelnoVik.Talk.Users.Domain;
using TelnoVik.Talk.Users.Services;

namespace TelnoVik.Talk.Users
{
    /// <summary>
    /// Declares the Mongo, Common and AuditLog modules this module depends on.
    /// </summary>
    [DependsOn(typeof(MongoDbModule),
               typeof(CommonModule),
               typeof(AuditLogModule))]
    public class UsersModule : Module
    {
        public override void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.TryRegisterMongoMap<UserInfo, UserInfoMap>();
            dependencies.TryRegisterMongoMap<UserContact, UserContactMap>();

            dependencies.ConfigureMongoDbContext(builder =>
            {
                builder.TryAddEntity<User, UserMap>(dependencies);
            });

            // Singleton registration means one shared instance of each service per container.
            dependencies.AddSingleton<IUsersService, UsersService>();
            dependencies.AddSingleton<IUsersQueryService, UsersQueryService>();
            dependencies.AddSingleton<IUserStatusService, UserStatusService>();
            dependencies.AddSingleton<IUserContactsService, UserContactsService>();

            dependencies.AddSingleton<IUsersRepository, UsersRepository>();
            // The generic IRepository<User> is bound separately from IUsersRepository, to
            // CoreExtendedRepository.
            dependencies.AddSingleton<IRepository<User>, CoreExtendedRepository<User>>();
        }
    }
}
