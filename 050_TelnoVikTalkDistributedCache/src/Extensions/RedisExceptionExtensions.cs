/*
 * Tells whether an exception is a StackExchange.Redis error or timeout.
 */
using StackExchange.Redis;

namespace TelnoVik.Talk.DistributedCache.Extensions;

internal static class RedisExceptionExtensions
{
    internal static bool IsRedisException(this Exception exception)
        => exception is RedisException or RedisTimeoutException;
}
