// Stand-in for Vostok.ClusterClient.Core (not served by any registry): where the replicas of a cluster come from.
namespace Vostok.Clusterclient.Core.Topology;

public interface IClusterProvider
{
    IList<Uri> GetCluster();
}

public class FixedClusterProvider : IClusterProvider
{
    private readonly IList<Uri> replicas;

    public FixedClusterProvider(params Uri[] replicas) : this((IList<Uri>)replicas)
    {
    }

    public FixedClusterProvider(IList<Uri> replicas) => this.replicas = replicas ?? throw new ArgumentNullException(nameof(replicas));

    public FixedClusterProvider(params string[] replicas) : this(replicas.Select(r => new Uri(r, UriKind.Absolute)).ToArray())
    {
    }

    public IList<Uri> GetCluster() => replicas;
}
