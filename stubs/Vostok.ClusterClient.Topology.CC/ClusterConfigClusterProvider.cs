// Stand-in for Vostok.ClusterClient.Topology.CC (not served by any registry): replicas of a cluster
// read from cluster config (each value at the path is one replica url; "host:port" means http).
using Vostok.ClusterConfig.Client.Abstractions;
using Vostok.Clusterclient.Core.Topology;
using Vostok.Logging.Abstractions;

namespace Vostok.Clusterclient.Topology.CC;

public class ClusterConfigClusterProvider : IClusterProvider
{
    private readonly IClusterConfigClient client;
    private readonly ClusterConfigPath path;
    private readonly ILog log;

    public ClusterConfigClusterProvider(IClusterConfigClient client, string path, ILog log)
    {
        this.client = client ?? throw new ArgumentNullException(nameof(client));
        this.path = path ?? throw new ArgumentNullException(nameof(path));
        this.log = log ?? new SilentLog();
    }

    public IList<Uri> GetCluster()
    {
        var node = client.Get(path);
        if (node == null)
        {
            log.Warn("Cluster config has no topology at '{Path}'.", path.Path);
            return null;
        }

        var values = node.Children.Where(c => c.Name == null).Select(c => c.Value).ToList();
        if (values.Count == 0 && node.Value != null)
            values.Add(node.Value);

        var replicas = new List<Uri>();
        foreach (var value in values)
        {
            var text = value.Contains("://") ? value : "http://" + value;
            if (Uri.TryCreate(text, UriKind.Absolute, out var replica))
                replicas.Add(replica);
            else
                log.Warn("Bad replica '{Replica}' in topology '{Path}'.", value, path.Path);
        }

        return replicas;
    }
}
