// Stand-in for Vostok.ClusterClient.Datacenters (not served by any registry): a replica weight
// modifier that drops the weight of replicas in known but inactive datacenters to zero.
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Ordering.Weighed;
using Vostok.Datacenters;

namespace Vostok.ClusterClient.Datacenters;

public class AvoidInactiveDatacentersWeightModifier : IReplicaWeightModifier
{
    private readonly IDatacenters datacenters;

    public AvoidInactiveDatacentersWeightModifier(IDatacenters datacenters) => this.datacenters = datacenters ?? throw new ArgumentNullException(nameof(datacenters));

    public void Modify(Uri replica, IList<Uri> allReplicas, Request request, RequestParameters parameters, ref double weight)
    {
        var datacenter = datacenters.GetDatacenter(replica.Host);
        if (datacenter != null && !datacenters.GetActiveDatacenters().Contains(datacenter, StringComparer.OrdinalIgnoreCase))
            weight = 0;
    }

    public void Learn(ReplicaResult result)
    {
    }
}

public static class WeighedReplicaOrderingBuilderExtensions
{
    public static void SetupAvoidInactiveDatacentersWeightModifier(this IWeighedReplicaOrderingBuilder builder, IDatacenters datacenters) =>
        builder.AddModifier(new AvoidInactiveDatacentersWeightModifier(datacenters));
}
