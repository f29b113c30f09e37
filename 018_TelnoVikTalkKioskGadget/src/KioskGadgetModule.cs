/*
 * Registers the gadget Mongo map, repository and service, after the Mongo, common, metrics and
 * user-domain modules it depends on.
 */
using Backyard.Data.MongoDb;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Kiosk.Gadget.Configuration;
using TelnoVik.Talk.Kiosk.Gadget.Domain;
using TelnoVik.Talk.Metrics;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.UserDomains;

namespace TelnoVik.Talk.Kiosk.Gadget
{
    [DependsOn(typeof(MongoDbModule), typeof(CommonModule), typeof(MetricsModule), typeof(UserDomainsModule))]
    public class KioskGadgetModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.TryRegisterMongoMap<KioskGadget, KioskGadgetMap>();
            dependencies.AddSingleton<IKioskGadgetRepository, KioskGadgetRepository>();
            // Both are singletons, so the repository and the service live as long as the
            // container.
            dependencies.AddSingleton<IKioskGadgetService, KioskGadgetService>();
        }
    }
}
