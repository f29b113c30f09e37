/*
 * Chooses between a primary and a fallback operation. The fallback runs when the cache is disabled
 * or a fallback window is open. A TalkDistributedCacheException from the chosen operation opens a
 * one-minute window, and the fallback runs in its place.
 */
using TelnoVik.Talk.DistributedCache.Configurations;
using TelnoVik.Talk.DistributedCache.Exceptions;

namespace TelnoVik.Talk.DistributedCache.Counter;

internal abstract class TalkDistributedCounterBase
{
    private readonly DistributedCacheConfiguration _configuration;
    /// <summary>
    /// Because this field is static, one window is shared by every counter instance in the process.
    /// Null means no failure has been seen.
    /// </summary>
    private static DateTime? _useInMemoryLockFallbackUntil;

    protected TalkDistributedCounterBase(DistributedCacheConfiguration configuration)
    {
        _configuration = configuration;
    }

    private static bool UseFallback()
    {
        // A null deadline compares as false, so the main operation is used. After a failure at
        // time t, calls made before t plus one minute go to the fallback.
        return _useInMemoryLockFallbackUntil > DateTime.UtcNow;
    }

    private static void SwitchToFallback()
    {
        _useInMemoryLockFallbackUntil = DateTime.UtcNow.AddMinutes(1);
    }

    protected async Task<T> WrapOperation<T>(Func<Task<T>> operation, Func<Task<T>> fallbackOperation)
    {
        try
        {
            if (UseFallback() || !_configuration.Enabled)
                return await fallbackOperation();
            return await operation();
        }
        catch (TalkDistributedCacheException)
        {
            SwitchToFallback();
            return await fallbackOperation();
        }
    }

    protected async Task WrapOperation(Func<Task> operation, Func<Task> fallbackOperation)
    {
        try
        {
            if (UseFallback() || !_configuration.Enabled)
            {
                await fallbackOperation();
                return;
            }

            await operation();
        }
        catch (TalkDistributedCacheException)
        {
            SwitchToFallback();
            await fallbackOperation();
        }
    }
}
