/*
 * Registers this library's dependencies: the Mongo class map for Owner, and single shared
 * instances of the object comparer and the encryption service.
 */
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Common.Compare;
using TelnoVik.Talk.Common.Encryption;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;

namespace TelnoVik.Talk.Common
{
    public class CommonModule : Module
    {
        public override void ConfigureDependencies(IServiceCollection dependencies)
        {
            // TryRegister suggests an existing registration for Owner is left in place, so several
            // modules can call this.
            dependencies.TryRegisterMongoMap<Owner, OwnerMap>();
            dependencies.AddSingleton<IObjectComparer, ObjectComparer>();
            dependencies.AddSingleton<IEncryptionService, EncryptionService>();
        }
    }
}
