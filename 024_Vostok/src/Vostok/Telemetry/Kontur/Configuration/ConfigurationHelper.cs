/*
 * Builds a cluster-config configuration source rooted at a key prefix, using the supplied
 * cluster-config client or, when that is null, the default client.
 */
using JetBrains.Annotations;
using Vostok.ClusterConfig.Client;
using Vostok.ClusterConfig.Client.Abstractions;
using Vostok.Configuration.Sources.ClusterConfig;

namespace Vostok.Telemetry.Kontur.Configuration;

internal static class ConfigurationHelper
{
    public static ClusterConfigSource CreateClusterConfigSource([CanBeNull] IClusterConfigClient clusterConfigClient, [NotNull] string prefix) =>
        new(new ClusterConfigSourceSettings(clusterConfigClient ?? ClusterConfigClient.Default, prefix));
}
