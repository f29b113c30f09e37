/*
 * Registers the translation-language Mongo mapping, repository and services in dependency
 * injection, requiring the MongoDB and JWT modules.
 */
using Backyard.Data.MongoDb;
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Jwt;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Rooms.Translation.Entities;
using TelnoVik.Talk.Rooms.Translation.Maps;
using TelnoVik.Talk.Rooms.Translation.Services;

namespace TelnoVik.Talk.Rooms.Translation
{
    [DependsOn(typeof(MongoDbModule))]
    [DependsOn(typeof(JwtModule))]
    public class TranslationModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            // Every registration here is a singleton, so the token service derives its key
            // parameters once per container, and its configuration and logger must be resolvable.
            dependencies
                .TryRegisterMongoMap<TranslationLanguage, TranslationLanguageMap>()
                .AddSingleton<IExtendedRepository<TranslationLanguage>, ExtendedRepository<TranslationLanguage>>()
                .AddSingleton<ITranslationLanguagesService, TranslationLanguagesService>()
                .AddSingleton<ISimultaneousTranslationTokenService, SimultaneousTranslationTokenService>();
        }
    }
}
