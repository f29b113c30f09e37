/*
 * Registers the users feature with dependency injection. It adds Mongo class maps for UserInfo,
 * UserContact and User, then registers the users service, cache, query service, contacts service
 * and repositories as singletons. Each singleton keeps its injected dependencies for the
 * container's lifetime.
 */
using Backyard.Data;
using Backyard.Data.MongoDb;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.Users.Configuration;
using TelnoVik.Talk.Platform.Users.Data;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Users.FeatureLimits;
using TelnoVik.Talk.Platform.Users.Services;

namespace TelnoVik.Talk.Platform.Users
{
	/// <summary>
	/// These modules are declared as dependencies because their registrations, such as MongoDB, are
	/// used by the services below.
	/// </summary>
	[DependsOn(typeof(MongoDbModule), typeof(CommonModule), typeof(AuditLogModule), typeof(UserFeatureLimitsModule))]
	public class UsersModule : IModule
	{
		public void ConfigureDependencies(IServiceCollection dependencies)
		{
			dependencies.TryRegisterMongoMap<UserInfo, UserInfoMap>();
			dependencies.TryRegisterMongoMap<UserContact, UserContactMap>();
			dependencies.TryRegisterMongoMap<User, UserMap>();

			dependencies.AddSingleton<IUsersService, UsersService>();
			// A single instance means every consumer reads through the same cache keys and
			// invalidations.
			dependencies.AddSingleton<IUsersCache, UsersCache>();
			dependencies.AddSingleton<IUsersQueryService, UsersQueryService>();
			dependencies.AddSingleton<IUserContactsService, UserContactsService>();

			dependencies.AddSingleton<IUsersRepository, UsersRepository>();
			// Generic consumers of IRepository<User> get CoreExtendedRepository rather than the
			// users-specific repository above.
			dependencies.AddSingleton<IRepository<User>, CoreExtendedRepository<User>>();
		}
	}
}
