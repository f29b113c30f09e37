/*
 * Answers tariff lookups from a process-wide cache. The cache is reloaded from ITariffsService
 * when it is empty or older than thirty minutes. Every lookup runs the refresh check first and
 * then reads the shared TariffsCache. A static semaphore lets only one reload run at a time.
 */
using TelnoVik.Talk.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Billing.Tariffs.Services;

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
            // Checks again after the wait, so callers that queued behind a reload don't repeat it.
            if (!NeedUpdateCache())
                return;

            var tariffs = await tariffsService.GetAllValidTariffs();
            TariffsCache.Update(tariffs);
            lastUpdated = DateTime.UtcNow;
        }
        finally
        {
            SemaphoreSlim.Release();
        }
    }

    private bool NeedUpdateCache()
    {
        // While lastUpdated is null the lifted comparison is false, so the first load is triggered
        // by the null dictionaries instead.
        return TariffsCache.TariffsByNamedId == null || TariffsCache.TariffsById == null || lastUpdated + CacheUpdatePeriod < DateTime.UtcNow;
    }

    private static readonly TariffsCache TariffsCache = new();

    private static readonly TimeSpan CacheUpdatePeriod = TimeSpan.FromMinutes(30);
    private static readonly SemaphoreSlim SemaphoreSlim = new(1, 1);
    private DateTime? lastUpdated;
}
