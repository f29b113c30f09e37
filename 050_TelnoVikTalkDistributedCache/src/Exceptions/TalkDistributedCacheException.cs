/*
 * Exception type for cache errors that carries only a message.
 */
namespace TelnoVik.Talk.DistributedCache.Exceptions;

internal class TalkDistributedCacheException : Exception
{
    public TalkDistributedCacheException(string message)
        : base(message)
    {
    }
}
