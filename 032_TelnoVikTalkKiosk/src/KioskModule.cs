/*
 * Wires the kiosk feature into the container: Mongo maps for daemons and groups, plus seven
 * repositories and three services, all of them singletons. Because it depends on the gadget
 * module, IKioskGadgetService and its repository are registered whenever kiosks are. It also
 * depends on the user-roles web service client module.
 */
using Backyard.Data;
using Backyard.Data.MongoDb;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Kiosk.Configuration;
using TelnoVik.Talk.Kiosk.Domain;
using TelnoVik.Talk.Kiosk.Gadget;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Permissions.Services;
using TelnoVik.Talk.Platform.Users;
using TelnoVik.Talk.UserRoles.WebService.Client;

namespace TelnoVik.Talk.Kiosk
{
    /// <summary>
    /// Kiosk daemons, their groups, temp keys and recurring-meeting cancellations. A deleted
    /// kiosk's user leaves its roles through the user-roles web service.
    /// </summary>
    [DependsOn(typeof(MongoDbModule), typeof(CommonModule), typeof(AuditLogModule), typeof(UsersModule), typeof(KioskGadgetModule), typeof(UserRolesWebServiceClientModule))]
    public class KioskModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            // Only daemons and groups get maps registered in this module.
            dependencies.TryRegisterMongoMap<KioskDaemon, KioskDaemonMap>();
            dependencies.TryRegisterMongoMap<KioskGroup, KioskGroupMap>();

            dependencies.AddSingleton<IKioskRepository, KioskRepository>();
            dependencies.AddSingleton<IKioskGroupRepository, KioskGroupRepository>();
            dependencies.AddSingleton<IKioskRecurrenceEventCancellationRepository, KioskRecurrenceEventCancellationRepository>();
            dependencies.AddSingleton<IKioskNewsItemsRepository, KioskNewsItemsRepository>();
            dependencies.AddSingleton<IKioskWallpaperRepository, KioskWallpaperRepository>();
            dependencies.AddSingleton<IKioskScreensaverRepository, KioskScreensaverRepository>();
            // Temp keys are resolved through the generic IRepository<KioskTempKey> rather than a
            // dedicated interface.
            dependencies.AddSingleton<IRepository<KioskTempKey>, KioskTempKeyRepository>();

            dependencies.AddSingleton<IKioskGroupService, KioskGroupService>();
            dependencies.AddSingleton<IKioskDaemonService, KioskDaemonService>();
            // IUserRolesService is declared in the Permissions.Services namespace but is
            // registered here with its UserRolesService implementation.
            dependencies.AddSingleton<IUserRolesService, UserRolesService>();
        }
    }
}
