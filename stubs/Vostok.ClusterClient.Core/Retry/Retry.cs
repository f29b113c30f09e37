// Stand-in for Vostok.ClusterClient.Core (not served by any registry): whether and when a whole
// cluster call is repeated after it found no accepted answer.
using Vostok.Clusterclient.Core.Model;

namespace Vostok.Clusterclient.Core.Retry;

public interface IRetryPolicy
{
    bool NeedToRetry(Request request, RequestParameters parameters, IList<ReplicaResult> results);
}

public interface IRetryStrategy
{
    int AttemptsCount { get; }

    TimeSpan GetRetryDelay(int attemptsUsed);
}

public class NeverRetryPolicy : IRetryPolicy
{
    public bool NeedToRetry(Request request, RequestParameters parameters, IList<ReplicaResult> results) => false;
}

public class ImmediateRetryStrategy : IRetryStrategy
{
    public ImmediateRetryStrategy(int attemptsCount) => AttemptsCount = attemptsCount;

    public int AttemptsCount { get; }

    public TimeSpan GetRetryDelay(int attemptsUsed) => TimeSpan.Zero;
}

