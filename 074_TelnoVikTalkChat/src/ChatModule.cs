/*
 * Registers the chat module with dependency injection. The message, channel and reaction entities
 * each get a MongoDB mapping and a singleton repository. The chat service, channel service, DLP
 * chat events sender and private chat recipients cache are added as singletons too. The attributes
 * declare the MongoDB, users and DLP events producer modules this module depends on.
 */
using Backyard.Data.MongoDb;
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Chat.Configuration;
using TelnoVik.Talk.Chat.Dlp;
using TelnoVik.Talk.Chat.Entities;
using TelnoVik.Talk.Dlp.EventsProducers;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.Users;

namespace TelnoVik.Talk.Chat
{
    [DependsOn(typeof(MongoDbModule))]
    [DependsOn(typeof(UsersModule))]
    [DependsOn(typeof(DlpEventsProducersModule))]
    public class ChatModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.TryRegisterMongoMap<ChatMessage, ChatMessageMap>();
            dependencies.TryRegisterMongoMap<ChatChannel, ChatChannelMap>();
            dependencies.TryRegisterMongoMap<ChatReaction, ChatReactionMap>();

            dependencies.AddSingleton<IExtendedRepository<ChatMessage>, ExtendedRepository<ChatMessage>>();
            dependencies.AddSingleton<IExtendedRepository<ChatChannel>, ExtendedRepository<ChatChannel>>();
            dependencies.AddSingleton<IExtendedRepository<ChatReaction>, ExtendedRepository<ChatReaction>>();
            dependencies.AddSingleton<IChatService, ChatService>();
            // Built from the ChatChannel repository and IChatService registered above; as a
            // singleton, it holds one instance of each for its whole lifetime.
            dependencies.AddSingleton<IChatChannelService, ChatChannelService>();

            dependencies.AddSingleton<IDlpChatEventsSender, DlpChatEventsSender>();
            dependencies.AddSingleton<IPrivateChatRecipientsCache, PrivateChatRecipientsCache>();
        }
    }
}
