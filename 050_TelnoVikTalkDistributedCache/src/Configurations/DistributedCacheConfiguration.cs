/*
 * Holds cache settings. Enabled defaults to false, which routes counters to their fallback.
 * MemoryCacheLimit defaults to 200000.
 */
namespace TelnoVik.Talk.DistributedCache.Configurations;

public class DistributedCacheConfiguration
{
    public TimeSpan AbsoluteExpirationRelativeToNow { get; set; }
    public string? ConnectionString { get; set; }
    public bool Enabled { get; set; }
    public int MemoryCacheLimit { get; set; } = 200000;
}
