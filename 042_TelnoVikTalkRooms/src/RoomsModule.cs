/*
 * Wires up room storage and services: it registers MongoDB class maps for four entity types, adds
 * a unique index on rooms, and binds repositories and services as singletons. The attribute names
 * the modules this one depends on, whose services the registrations here rely on. Each singleton
 * is one instance per container, shared by every caller.
 */
using Backyard.Data.MongoDb;
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using MongoDB.Driver;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.UserDomains;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Platform.Users;
using TelnoVik.Talk.Rooms.Data;
using TelnoVik.Talk.Rooms.Entities;
using TelnoVik.Talk.Rooms.Entities.Configuration;
using TelnoVik.Talk.Rooms.Services;
using TelnoVik.Talk.Rooms.Webhooks;
using TelnoVik.Talk.Webhooks;

namespace TelnoVik.Talk.Rooms;

[DependsOn(typeof(MongoDbModule), typeof(UsersModule), typeof(UserDomainsModule), typeof(CommonModule), typeof(WebhooksModule))]
public class RoomsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.TryRegisterMongoMap<UserRoomListItem, UserRoomListItemMap>()
                    .TryRegisterMongoMap<Room, RoomMap>()
                    .TryRegisterMongoMap<RoomTemplate, RoomTemplatesMap>()
                    .TryRegisterMongoMap<AnonymousAccessNotificationTask, AnonymousAccessNotificationTaskMap>();
        // One room of a name in a domain: a second insert fails, and TryAdd answers false.
        dependencies.AddUniqueIndex<Room, CoreMongoContext>(Builders<Room>.IndexKeys.Ascending(x => x.DomainId).Ascending(x => x.RoomName));

        // RoomsService is registered separately for IRoomsService and IRoomGetService, and each
        // such registration builds its own instance, so the two interfaces resolve to two
        // different RoomsService objects that share no in-memory state.
        dependencies
            .AddSingleton<IExtendedRepository<UserRoomListItem>, ExtendedRepository<UserRoomListItem>>()
            .AddSingleton<IExtendedRepository<RoomTemplate>, CoreExtendedRepository<RoomTemplate>>()
            .AddSingleton<IRoomsRepository, RoomsRepository>()
            .AddSingleton<IAnonymousAccessNotificationTasksRepository, AnonymousAccessNotificationTasksRepository>()
            .AddSingleton<IRoomsService, RoomsService>()
            .AddSingleton<IRoomGetService, RoomsService>()
            .AddSingleton<IUserRoomListItemsService, UserRoomListItemsService>()
            .AddSingleton<IRoomTemplateService, RoomTemplateService>()
            .AddSingleton<IRoomGlobalConfigProvider, RoomGlobalConfigProvider>()
            .AddSingleton<IWebhooksRoomSender, WebhooksRoomSender>()
            .AddSingleton<IDomainsCache, DomainsCache>();
    }
}
