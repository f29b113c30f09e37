/*
 * Wires kiosk authentication into the module system and declares which storage, user and kiosk
 * modules must load first.
 */
using Backyard.Data.MongoDb;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Kiosk;
using TelnoVik.Talk.Kiosk.Gadget;
using TelnoVik.Talk.Platform.Users;

namespace TelnoVik.Talk.Auth
{
    [DependsOn(typeof(MongoDbModule), typeof(UsersModule), typeof(KioskModule), typeof(KioskGadgetModule))]
    public class AuthModule : Module
    {
        public override void ConfigureDependencies(IServiceCollection dependencies)
        {
            // A singleton keeps its injected services for the application's lifetime.
            dependencies.AddSingleton<IAuthenticationService, AuthenticationService>();
        }
    }
}
