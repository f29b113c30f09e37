// Stand-in for Vostok.ClusterClient.Core (not served by any registry): replica ordering by weight.
// Every replica starts at weight 1; modifiers change it (e.g. by learned health); replicas are then
// drawn at random in proportion to their weights.
using System.Collections.Concurrent;
using Vostok.Clusterclient.Core.Model;

namespace Vostok.Clusterclient.Core.Ordering.Weighed;

public interface IReplicaWeightModifier
{
    void Modify(Uri replica, IList<Uri> allReplicas, Request request, RequestParameters parameters, ref double weight);

    void Learn(ReplicaResult result);
}

public interface IWeighedReplicaOrderingBuilder
{
    void AddModifier(IReplicaWeightModifier modifier);
}

public class WeighedReplicaOrdering : IReplicaOrdering
{
    private readonly IList<IReplicaWeightModifier> modifiers;

    public WeighedReplicaOrdering(IList<IReplicaWeightModifier> modifiers) => this.modifiers = modifiers;

    public IEnumerable<Uri> Order(IList<Uri> replicas, Request request, RequestParameters parameters)
    {
        var left = replicas.Select(r =>
        {
            var weight = 1d;
            foreach (var modifier in modifiers)
                modifier.Modify(r, replicas, request, parameters, ref weight);
            return (replica: r, weight: Math.Max(weight, 0d));
        }).ToList();

        while (left.Count > 0)
        {
            var total = left.Sum(x => x.weight);
            var index = 0;
            if (total > 0)
            {
                var point = Random.Shared.NextDouble() * total;
                for (; index < left.Count - 1; index++)
                {
                    point -= left[index].weight;
                    if (point < 0)
                        break;
                }
            }

            yield return left[index].replica;
            left.RemoveAt(index);
        }
    }

    public void Learn(ReplicaResult result)
    {
        foreach (var modifier in modifiers)
            modifier.Learn(result);
    }
}

public class WeighedReplicaOrderingBuilder : IWeighedReplicaOrderingBuilder
{
    private readonly List<IReplicaWeightModifier> modifiers = new();

    public void AddModifier(IReplicaWeightModifier modifier) => modifiers.Add(modifier);

    public WeighedReplicaOrdering Build() => new(modifiers);
}

/// <summary>
/// Health in (minimumHealth..1]: an accepted answer multiplies it by up, a rejected one by down;
/// a lowered health climbs back to 1 linearly over decayDuration. Weight is multiplied by health.
/// </summary>
public class AdaptiveHealthWithLinearDecay : IReplicaWeightModifier
{
    private readonly TimeSpan decayDuration;
    private readonly double upMultiplier;
    private readonly double downMultiplier;
    private readonly double minimumHealth;
    private readonly ConcurrentDictionary<Uri, (double health, DateTime since)> healths = new();

    public AdaptiveHealthWithLinearDecay(TimeSpan decayDuration, double upMultiplier, double downMultiplier, double minimumHealth)
    {
        this.decayDuration = decayDuration;
        this.upMultiplier = upMultiplier;
        this.downMultiplier = downMultiplier;
        this.minimumHealth = minimumHealth;
    }

    public void Modify(Uri replica, IList<Uri> allReplicas, Request request, RequestParameters parameters, ref double weight) =>
        weight *= Current(replica);

    public void Learn(ReplicaResult result)
    {
        if (result.Verdict == ResponseVerdict.DontKnow || result.Replica == null)
            return;
        var health = Current(result.Replica);
        health = result.Verdict == ResponseVerdict.Accept
            ? Math.Min(1d, health * upMultiplier)
            : Math.Max(minimumHealth, health * downMultiplier);
        healths[result.Replica] = (health, DateTime.UtcNow);
    }

    private double Current(Uri replica)
    {
        if (!healths.TryGetValue(replica, out var state))
            return 1d;
        var progress = decayDuration > TimeSpan.Zero ? Math.Min(1d, (DateTime.UtcNow - state.since).TotalMilliseconds / decayDuration.TotalMilliseconds) : 1d;
        return state.health + (1d - state.health) * progress;
    }
}

public static class WeighedReplicaOrderingBuilderExtensions
{
    public static void AddAdaptiveHealthModifierWithLinearDecay(this IWeighedReplicaOrderingBuilder builder, TimeSpan decayDuration,
        double upMultiplier = 1.5, double downMultiplier = 0.5, double minimumHealthValue = 0.001) =>
        builder.AddModifier(new AdaptiveHealthWithLinearDecay(decayDuration, upMultiplier, downMultiplier, minimumHealthValue));
}
