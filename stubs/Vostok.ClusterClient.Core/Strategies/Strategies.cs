// Stand-in for Vostok.ClusterClient.Core (not served by any registry): request strategies. A strategy
// sends the request to the ordered replicas through the sender and ends when one answer is accepted.
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Strategies.DelayProviders;
using Vostok.Clusterclient.Core.Strategies.TimeoutProviders;

namespace Vostok.Clusterclient.Core.Strategies
{
    public interface IRequestSender
    {
        Task<ReplicaResult> SendToReplicaAsync(Uri replica, Request request, TimeSpan? connectionTimeout, TimeSpan timeout, CancellationToken cancellationToken);
    }

    public interface IRequestStrategy
    {
        /// <summary>Returns the accepted replica result, or null when no replica gave an accepted answer.</summary>
        Task<ReplicaResult> SendAsync(Request request, RequestParameters parameters, IRequestSender sender, IRequestTimeBudget budget,
            IEnumerable<Uri> replicas, int replicasCount, CancellationToken cancellationToken);
    }

    /// <summary>One replica after another, each with the timeout its provider gives.</summary>
    public class SequentialRequestStrategy : IRequestStrategy
    {
        private readonly ISequentialTimeoutsProvider timeoutsProvider;

        public SequentialRequestStrategy(ISequentialTimeoutsProvider timeoutsProvider) => this.timeoutsProvider = timeoutsProvider;

        public async Task<ReplicaResult> SendAsync(Request request, RequestParameters parameters, IRequestSender sender, IRequestTimeBudget budget,
            IEnumerable<Uri> replicas, int replicasCount, CancellationToken cancellationToken)
        {
            var index = 0;
            foreach (var replica in replicas)
            {
                if (budget.HasExpired || cancellationToken.IsCancellationRequested)
                    break;
                var timeout = timeoutsProvider.GetTimeout(request, budget, index++, replicasCount);
                if (timeout > budget.Remaining)
                    timeout = budget.Remaining;
                var result = await sender.SendToReplicaAsync(replica, request, parameters.ConnectionTimeout, timeout, cancellationToken).ConfigureAwait(false);
                if (result.Verdict == ResponseVerdict.Accept)
                    return result;
            }

            return null;
        }

        public override string ToString() => "Sequential (" + timeoutsProvider + ")";
    }

    /// <summary>Starts with one replica and forks to the next after the provider's delay (or at once on a rejected answer), at most maxParallelism at a time.</summary>
    public class ForkingRequestStrategy : IRequestStrategy
    {
        private readonly IForkingDelaysProvider delaysProvider;
        private readonly int maximumParallelism;

        public ForkingRequestStrategy(IForkingDelaysProvider delaysProvider, int maximumParallelism)
        {
            if (maximumParallelism <= 0)
                throw new ArgumentOutOfRangeException(nameof(maximumParallelism));
            this.delaysProvider = delaysProvider;
            this.maximumParallelism = maximumParallelism;
        }

        public async Task<ReplicaResult> SendAsync(Request request, RequestParameters parameters, IRequestSender sender, IRequestTimeBudget budget,
            IEnumerable<Uri> replicas, int replicasCount, CancellationToken cancellationToken)
        {
            using var linked = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            var running = new List<Task<ReplicaResult>>();
            using var enumerator = replicas.GetEnumerator();
            var index = 0;
            var hasMore = enumerator.MoveNext();

            while (hasMore || running.Count > 0)
            {
                if (budget.HasExpired || cancellationToken.IsCancellationRequested)
                    break;

                if (hasMore && running.Count < maximumParallelism)
                {
                    running.Add(sender.SendToReplicaAsync(enumerator.Current, request, parameters.ConnectionTimeout, budget.Remaining, linked.Token));
                    hasMore = enumerator.MoveNext();
                    index++;
                }

                var waits = new List<Task>(running);
                var delay = hasMore && running.Count < maximumParallelism ? delaysProvider.GetForkingDelay(request, budget, index, replicasCount) : null;
                var delayTask = Task.Delay(delay.HasValue && delay.Value < budget.Remaining ? delay.Value : budget.Remaining, linked.Token);
                waits.Add(delayTask);

                var finished = await Task.WhenAny(waits).ConfigureAwait(false);
                if (finished == delayTask)
                    continue;

                var completed = (Task<ReplicaResult>)finished;
                running.Remove(completed);
                var result = await completed.ConfigureAwait(false);
                if (result.Verdict == ResponseVerdict.Accept)
                {
                    linked.Cancel();
                    return result;
                }
            }

            linked.Cancel();
            await Task.WhenAll(running).ConfigureAwait(false);
            return null;
        }

        public override string ToString() => $"Forking({maximumParallelism}, {delaysProvider})";
    }

    /// <summary>Only the first replica, with the whole budget.</summary>
    public class SingleReplicaRequestStrategy : IRequestStrategy
    {
        public async Task<ReplicaResult> SendAsync(Request request, RequestParameters parameters, IRequestSender sender, IRequestTimeBudget budget,
            IEnumerable<Uri> replicas, int replicasCount, CancellationToken cancellationToken)
        {
            var replica = replicas.FirstOrDefault();
            if (replica == null)
                return null;
            var result = await sender.SendToReplicaAsync(replica, request, parameters.ConnectionTimeout, budget.Remaining, cancellationToken).ConfigureAwait(false);
            return result.Verdict == ResponseVerdict.Accept ? result : null;
        }

        public override string ToString() => "SingleReplica";
    }

    public static class Strategy
    {
        public static readonly IRequestStrategy SingleReplica = new SingleReplicaRequestStrategy();
        public static readonly IRequestStrategy Sequential1 = new SequentialRequestStrategy(new EqualTimeoutsProvider(1));
        public static readonly IRequestStrategy Sequential2 = new SequentialRequestStrategy(new EqualTimeoutsProvider(2));
        public static readonly IRequestStrategy Sequential3 = new SequentialRequestStrategy(new EqualTimeoutsProvider(3));
        public static readonly IRequestStrategy Forking2 = new ForkingRequestStrategy(new EqualDelaysProvider(2), 2);
        public static readonly IRequestStrategy Forking3 = new ForkingRequestStrategy(new EqualDelaysProvider(3), 3);
    }
}

namespace Vostok.Clusterclient.Core.Strategies.TimeoutProviders
{
    public interface ISequentialTimeoutsProvider
    {
        TimeSpan GetTimeout(Request request, IRequestTimeBudget budget, int currentReplicaIndex, int totalReplicas);
    }

    /// <summary>Splits the remaining budget equally between the next (division - index) replicas; the last one gets all that is left.</summary>
    public class EqualTimeoutsProvider : ISequentialTimeoutsProvider
    {
        private readonly int division;

        public EqualTimeoutsProvider(int division)
        {
            if (division <= 0)
                throw new ArgumentOutOfRangeException(nameof(division));
            this.division = division;
        }

        public TimeSpan GetTimeout(Request request, IRequestTimeBudget budget, int currentReplicaIndex, int totalReplicas)
        {
            var parts = Math.Min(division, totalReplicas) - currentReplicaIndex;
            return parts <= 1 ? budget.Remaining : TimeSpan.FromTicks(budget.Remaining.Ticks / parts);
        }

        public override string ToString() => "equal " + division;
    }

    /// <summary>The given timeouts in turn; past the last one, all that is left.</summary>
    public class FixedTimeoutsProvider : ISequentialTimeoutsProvider
    {
        private readonly TimeSpan[] timeouts;

        public FixedTimeoutsProvider(params TimeSpan[] timeouts) => this.timeouts = timeouts ?? Array.Empty<TimeSpan>();

        public TimeSpan GetTimeout(Request request, IRequestTimeBudget budget, int currentReplicaIndex, int totalReplicas) =>
            currentReplicaIndex < timeouts.Length ? timeouts[currentReplicaIndex] : budget.Remaining;

        public override string ToString() => "fixed " + string.Join(", ", timeouts);
    }
}

namespace Vostok.Clusterclient.Core.Strategies.DelayProviders
{
    public interface IForkingDelaysProvider
    {
        /// <summary>Delay before forking to the next replica; null: fork only when an answer is rejected.</summary>
        TimeSpan? GetForkingDelay(Request request, IRequestTimeBudget budget, int currentReplicaIndex, int totalReplicas);
    }

    /// <summary>Forks every Total/division.</summary>
    public class EqualDelaysProvider : IForkingDelaysProvider
    {
        private readonly int division;

        public EqualDelaysProvider(int division)
        {
            if (division <= 0)
                throw new ArgumentOutOfRangeException(nameof(division));
            this.division = division;
        }

        public TimeSpan? GetForkingDelay(Request request, IRequestTimeBudget budget, int currentReplicaIndex, int totalReplicas) =>
            TimeSpan.FromTicks(budget.Total.Ticks / Math.Min(division, Math.Max(totalReplicas, 1)));

        public override string ToString() => "equal " + division;
    }

    /// <summary>First fork after the fixed delay, the later ones every Total/division.</summary>
    public class FixedThenEqualDelaysProvider : IForkingDelaysProvider
    {
        private readonly EqualDelaysProvider equal;
        private readonly TimeSpan firstDelay;

        public FixedThenEqualDelaysProvider(int division, TimeSpan firstDelay)
        {
            equal = new EqualDelaysProvider(division);
            this.firstDelay = firstDelay;
        }

        public TimeSpan? GetForkingDelay(Request request, IRequestTimeBudget budget, int currentReplicaIndex, int totalReplicas) =>
            currentReplicaIndex <= 1 ? firstDelay : equal.GetForkingDelay(request, budget, currentReplicaIndex, totalReplicas);

        public override string ToString() => $"fixed {firstDelay} then {equal}";
    }
}
