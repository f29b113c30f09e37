/*
 * Serves tariff lookups from a static in-memory cache that is reloaded from ITariffsService when
 * it is empty or older than the update period. Each lookup first refreshes if needed, with
 * double-checked locking on a static semaphore so one caller reloads at a time, then delegates to
 * TariffsCache, which throws when no tariff matches.
 */
using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Exceptions;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Services;

internal class CachedTariffsService(ITariffsService tariffsService) : ICachedTariffsService
{
    public async Task<Tariff> GetTariffByNamedId(string namedId, DateTime onDate)
    {
        await UpdateCacheIfNeededAsync();
        return TariffsCache.GetTariffByNamedId(namedId, onDate);
    }

    public async Task<Tariff> GetTariffById(string id)
    {
        await UpdateCacheIfNeededAsync();
        return TariffsCache.GetTariffById(id);
    }

    private async Task UpdateCacheIfNeededAsync()
    {
        if (!NeedUpdateCache())
            return;
        await SemaphoreSlim.WaitAsync();
        try
        {
            // Checked again under the lock so callers that queued behind a reload do not repeat
            // it.
            if (!NeedUpdateCache())
                return;
            var tariffs = await tariffsService.GetAllValidTariffs();
            TariffsCache.Update(tariffs);
            _lastUpdated = DateTime.UtcNow;
        }
        finally
        {
            SemaphoreSlim.Release();
        }
    }

    private bool NeedUpdateCache()
    {
        if (TariffsCache.TariffsByNamedId != null && TariffsCache.TariffsById != null)
        {
            var expiredDate = _lastUpdated + CacheUpdatePeriod;
            var now = DateTime.UtcNow;
            return expiredDate < now;
        }

        return true;
    }

    /// <summary>
    /// Replacing the instance leaves both dictionaries null, so the next lookup reloads.
    /// </summary>
    internal void ClearCache()
    {
        TariffsCache = new TariffsCache();
    }

    private static TariffsCache TariffsCache = new();

    /// <summary>
    /// 30 minutes in production, 10 seconds elsewhere, fixed when the type is first initialized.
    /// </summary>
    private static readonly TimeSpan CacheUpdatePeriod = EnvironmentSettings.IsProduction()
        ? TimeSpan.FromMinutes(30)
        : TimeSpan.FromSeconds(10);

    private static readonly SemaphoreSlim SemaphoreSlim = new(1, 1);
    private DateTime? _lastUpdated;
}
