// Stand-in for Vostok.ClusterClient.Core (not served by any registry): the order in which replicas are tried.
using Vostok.Clusterclient.Core.Model;

namespace Vostok.Clusterclient.Core.Ordering
{
    public interface IReplicaOrdering
    {
        IEnumerable<Uri> Order(IList<Uri> replicas, Request request, RequestParameters parameters);

        void Learn(ReplicaResult result);
    }

    public class AsIsReplicaOrdering : IReplicaOrdering
    {
        public IEnumerable<Uri> Order(IList<Uri> replicas, Request request, RequestParameters parameters) => replicas;

        public void Learn(ReplicaResult result)
        {
        }
    }

    public class RandomReplicaOrdering : IReplicaOrdering
    {
        public IEnumerable<Uri> Order(IList<Uri> replicas, Request request, RequestParameters parameters) =>
            replicas.OrderBy(_ => Random.Shared.Next()).ToArray();

        public void Learn(ReplicaResult result)
        {
        }
    }
}

namespace Vostok.Clusterclient.Core.Ordering.Storage
{
    /// <summary>Whether learned replica state (health) is shared by all clients of the process or kept per client.</summary>
    public enum ReplicaStorageScope
    {
        Global,
        Process
    }
}
