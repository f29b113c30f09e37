// Stand-in for Vostok.ClusterClient.Singular (not served by any registry): sends the client's
// requests to a service found by name. Here the service's replicas come from cluster config at
// "singular/<zone>/<service>" (zone "default" when none is given).
using Vostok.ClusterConfig.Client;
using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Topology.CC;

namespace Vostok.Clusterclient.Singular;

public class SingularClientSettings
{
    public SingularClientSettings(string targetService) : this(null, targetService)
    {
    }

    public SingularClientSettings(string targetEnvironment, string targetService)
    {
        TargetEnvironment = string.IsNullOrEmpty(targetEnvironment) ? "default" : targetEnvironment;
        TargetService = targetService ?? throw new ArgumentNullException(nameof(targetService));
    }

    public string TargetEnvironment { get; }
    public string TargetService { get; }
}

public static class IClusterClientConfigurationExtensions
{
    public static void SetupSingular(this IClusterClientConfiguration configuration, SingularClientSettings settings)
    {
        configuration.TargetServiceName = settings.TargetService;
        configuration.TargetEnvironment = settings.TargetEnvironment;
        configuration.ClusterProvider = new ClusterConfigClusterProvider(ClusterConfigClient.Default,
            "singular/" + settings.TargetEnvironment + "/" + settings.TargetService, configuration.Log);
    }
}
