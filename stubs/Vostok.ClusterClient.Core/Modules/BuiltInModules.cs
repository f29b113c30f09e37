// Stand-in for Vostok.ClusterClient.Core (not served by any registry): adaptive throttling and
// replica budgeting modules (counters per minute over a sliding window).
using System.Collections.Concurrent;
using Vostok.Clusterclient.Core.Model;

namespace Vostok.Clusterclient.Core.Modules;

internal class MinuteCounters
{
    private readonly int minutes;
    private readonly ConcurrentDictionary<long, long[]> buckets = new();

    public MinuteCounters(int minutes) => this.minutes = Math.Max(1, minutes);

    public void Add(int counter, long value = 1)
    {
        var minute = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMinute;
        var bucket = buckets.GetOrAdd(minute, _ => new long[2]);
        Interlocked.Add(ref bucket[counter], value);
        foreach (var old in buckets.Keys.Where(k => k <= minute - minutes))
            buckets.TryRemove(old, out _);
    }

    public long Sum(int counter)
    {
        var from = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMinute - minutes;
        return buckets.Where(b => b.Key > from).Sum(b => Interlocked.Read(ref b.Value[counter]));
    }
}

internal class AdaptiveThrottlingModule : IRequestModule
{
    private const int Requests = 0, Accepts = 1;
    private readonly MinuteCounters counters;
    private readonly int minimumRequests;
    private readonly double criticalRatio;
    private readonly double maximumRejectProbability;

    public AdaptiveThrottlingModule(int minutesToTrack, int minimumRequests, double criticalRatio, double maximumRejectProbability)
    {
        counters = new MinuteCounters(minutesToTrack);
        this.minimumRequests = minimumRequests;
        this.criticalRatio = criticalRatio;
        this.maximumRejectProbability = maximumRejectProbability;
    }

    public async Task<ClusterResult> ExecuteAsync(IRequestContext context, Func<IRequestContext, Task<ClusterResult>> next)
    {
        var requests = counters.Sum(Requests);
        var accepts = counters.Sum(Accepts);
        counters.Add(Requests);
        if (requests >= minimumRequests)
        {
            var probability = Math.Min(maximumRejectProbability, Math.Max(0, (requests - criticalRatio * accepts) / (requests + 1)));
            if (Random.Shared.NextDouble() < probability)
                return ClusterResult.Throttled(context.Request);
        }

        var result = await next(context).ConfigureAwait(false);
        if (result.Status == ClusterResultStatus.Success)
            counters.Add(Accepts);
        return result;
    }
}

internal class ReplicaBudgetingModule : IRequestModule
{
    private const int Requests = 0, Replicas = 1;
    private readonly MinuteCounters counters;
    private readonly int minimumRequests;
    private readonly double criticalRatio;

    public ReplicaBudgetingModule(int minutesToTrack, int minimumRequests, double criticalRatio)
    {
        counters = new MinuteCounters(minutesToTrack);
        this.minimumRequests = minimumRequests;
        this.criticalRatio = criticalRatio;
    }

    public async Task<ClusterResult> ExecuteAsync(IRequestContext context, Func<IRequestContext, Task<ClusterResult>> next)
    {
        var requests = counters.Sum(Requests);
        if (requests >= minimumRequests && counters.Sum(Replicas) >= criticalRatio * requests)
            context.MaximumReplicasToUse = 1;
        counters.Add(Requests);
        var result = await next(context).ConfigureAwait(false);
        counters.Add(Replicas, result.ReplicaResults.Count);
        return result;
    }
}
