/*
 * Registers the conference history storage: the Mongo map, a unique index filtered to current
 * conferences, the memory cache, and four singletons. The singletons are the repository, service,
 * cache and webhook sender. The DependsOn list brings in the Mongo, user domains, pagination and
 * webhooks modules, the last of which registers IWebhooksCache.
 */
using Backyard.Data.MongoDb;
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using MongoDB.Bson;
using MongoDB.Driver;

using TelnoVik.Talk.Common.Pagination;
using TelnoVik.Talk.ConferencesHistory.Entities;
using TelnoVik.Talk.ConferencesHistory.Entities.Configuration;
using TelnoVik.Talk.ConferencesHistory.Services;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.UserDomains;
using TelnoVik.Talk.Webhooks;

namespace TelnoVik.Talk.ConferencesHistory;

/// <summary>
/// The conferences history store, its service and cache, and the webhook sender of finished conferences.
/// </summary>
[DependsOn(typeof(MongoDbModule), typeof(UserDomainsModule), typeof(PaginationModule), typeof(WebhooksModule))]
public class ConferenceHistoryModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        // The index covers only documents whose EndTime is BSON null, so ended conferences of the
        // same room never collide with each other.
        dependencies.TryRegisterMongoMap<ConferenceHistory, ConferenceHistoryMap>();
        // One current (not ended) conference a room: a second insert fails, and TryAdd answers false.
        dependencies.AddUniqueIndex<ConferenceHistory, CoreMongoContext>(Builders<ConferenceHistory>.IndexKeys.Ascending(c => c.DomainId).Ascending(c => c.RoomName),
                                                                        Builders<ConferenceHistory>.Filter.Type(c => c.EndTime, BsonType.Null));

        // Registers IMemoryCache with TryAdd, so a second registration elsewhere leaves the first
        // in place.
        dependencies.AddMemoryCache();
        // Singletons: the service, the cache and the sender share the one repository instance for
        // the life of the container.
        dependencies.AddSingleton<IExtendedRepository<ConferenceHistory>, CoreExtendedRepository<ConferenceHistory>>()
                    .AddSingleton<IConferencesHistoryService, ConferencesHistoryService>()
                    .AddSingleton<IConferencesHistoryCache, ConferencesHistoryCache>()
                    .AddSingleton<IWebhooksConferencesSender, WebhooksConferencesSender>();
    }
}
