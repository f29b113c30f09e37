// Stand-in for Vostok.ClusterClient.Core (not served by any registry): the time left for one cluster call.
using System.Diagnostics;

namespace Vostok.Clusterclient.Core.Model;

public interface IRequestTimeBudget
{
    TimeSpan Total { get; }
    TimeSpan Elapsed { get; }
    TimeSpan Remaining { get; }
    bool HasExpired { get; }
}

public class RequestTimeBudget : IRequestTimeBudget
{
    private readonly Stopwatch watch = Stopwatch.StartNew();

    public RequestTimeBudget(TimeSpan total) => Total = total;

    public TimeSpan Total { get; }
    public TimeSpan Elapsed => watch.Elapsed;
    public TimeSpan Remaining => Elapsed >= Total ? TimeSpan.Zero : Total - Elapsed;
    public bool HasExpired => Remaining <= TimeSpan.Zero;
}
