// Stand-in for Vostok.ClusterClient.Topology.SD (not served by any registry): replicas of a cluster
// from service discovery.
using Vostok.Clusterclient.Core.Topology;
using Vostok.Logging.Abstractions;
using Vostok.ServiceDiscovery.Abstractions;

namespace Vostok.Clusterclient.Topology.SD;

public class ServiceDiscoveryClusterProvider : IClusterProvider
{
    private readonly IServiceLocator locator;
    private readonly string environment;
    private readonly string application;
    private readonly ILog log;

    public ServiceDiscoveryClusterProvider(IServiceLocator locator, string environment, string application, ILog log)
    {
        this.locator = locator ?? throw new ArgumentNullException(nameof(locator));
        this.environment = environment ?? throw new ArgumentNullException(nameof(environment));
        this.application = application ?? throw new ArgumentNullException(nameof(application));
        this.log = log ?? new SilentLog();
    }

    public IList<Uri> GetCluster()
    {
        var topology = locator.Locate(environment, application);
        if (topology == null)
            log.Warn("Application '{Application}' is not found in environment '{Environment}'.", application, environment);
        return topology?.Replicas.ToList();
    }
}
