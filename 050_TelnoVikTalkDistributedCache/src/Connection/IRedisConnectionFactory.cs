/*
 * Supplies a connected Redis multiplexer, creating or replacing it as needed.
 */
using StackExchange.Redis;

namespace TelnoVik.Talk.DistributedCache.Connection;

public interface IRedisConnectionFactory
{
    Task<ConnectionMultiplexer> EnsureConnection();
}
