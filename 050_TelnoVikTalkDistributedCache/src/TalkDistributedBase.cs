/*
 * Base class that routes each call to a main or a fallback operation. A
 * TalkDistributedCacheException from the main path opens a one-minute window in which every call
 * goes straight to the fallback.
 */
using TelnoVik.Talk.DistributedCache.Configurations;
using TelnoVik.Talk.DistributedCache.Exceptions;

namespace TelnoVik.Talk.DistributedCache;

public class TalkDistributedBase
{
    protected TalkDistributedBase(DistributedCacheConfiguration configuration)
    {
        _configuration = configuration;
    }

    /// <summary>
    /// The window is static, so one failure diverts every instance of every derived type in the
    /// process. A failure at time t sends calls to the fallback until t plus 60 seconds, and after
    /// that the next call tries the main path again.
    /// </summary>
    private static bool UseFallback() => _useInMemoryLockFallbackUntil != null && _useInMemoryLockFallbackUntil > DateTime.UtcNow;

    private static void SwitchToFallback()
    {
        _useInMemoryLockFallbackUntil = DateTime.UtcNow.AddMinutes(1);
    }

    protected async Task<T> WrapOperation<T>(Func<Task<T>> operation, Func<Task<T>> fallbackOperation)
    {
        try
        {
            // When caching is disabled in configuration, the fallback becomes the only store used.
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

    private readonly DistributedCacheConfiguration _configuration;
    private static DateTime? _useInMemoryLockFallbackUntil;
}
