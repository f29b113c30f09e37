/*
 * Adds the room activity settings to dependency injection by passing the configuration, the key
 * "RoomActivityService" and 30000L to AddKeyedMemoryCache, returning its result for chaining.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.DistributedCache.Extensions;

namespace TelnoVik.Talk.Rooms.Online.Extensions
{
    public static class RoomOnlineConfigurationExtensions
    {
        public static IServiceCollection AddRoomOnlineSettings(this IServiceCollection dependencies, IConfiguration configuration)
        {
            return dependencies.AddKeyedMemoryCache(configuration, "RoomActivityService", 30000L);
        }
    }
}
