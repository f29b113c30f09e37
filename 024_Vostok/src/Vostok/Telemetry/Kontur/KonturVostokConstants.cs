using JetBrains.Annotations;

namespace Vostok.Telemetry.Kontur;

/// <summary>
/// Defines available cluster-config keys for Kontur's Vostok ecosystem.
/// </summary>
[PublicAPI]
public static class KonturVostokConstants
{
    /// <summary>
    /// <para>Represents a <see cref="IVostokApplicationEnvironment.Environment"/> property value which should used in dev environment.</para>
    /// <para>Used for default env resolving by <see cref="Vostok.ClusterConfig.Client.Extensions.RemoteConfigSourcesExtensions.WithDefaultEnvironment(Vostok.ClusterConfig.Client.Abstractions.IClusterConfigNode,string,string)"/></para>
    /// </summary>
    public const string DevEnvironment = "dev";

    /// <summary>
    /// <para>Represents a <see cref="IVostokApplicationEnvironment.Environment"/> property value which should used in cloud environment.</para>
    /// <para>Used for default env resolving by <see cref="Vostok.ClusterConfig.Client.Extensions.RemoteConfigSourcesExtensions.WithDefaultEnvironment(Vostok.ClusterConfig.Client.Abstractions.IClusterConfigNode,string,string)"/></para>
    /// </summary>
    public const string CloudEnvironment = "cloud";

    /// <summary>
    /// <para>Represents a <see cref="IVostokApplicationEnvironment.Environment"/> property value which should used in prod environment.</para>
    /// <para>Used for default env resolving by <see cref="Vostok.ClusterConfig.Client.Extensions.RemoteConfigSourcesExtensions.WithDefaultEnvironment(Vostok.ClusterConfig.Client.Abstractions.IClusterConfigNode,string,string)"/></para>
    /// </summary>
    public const string ProdEnvironment = "prod";

    /// <summary>
    /// <para>Represents a <see cref="IVostokApplicationEnvironment.Environment"/> property value which used with any environment.</para>
    /// <para>Used for default env resolving by <see cref="Vostok.ClusterConfig.Client.Extensions.RemoteConfigSourcesExtensions.WithDefaultEnvironment(Vostok.ClusterConfig.Client.Abstractions.IClusterConfigNode,string,string)"/></para>
    /// </summary>
    public const string DefaultEnvironment = "default";

    /// <summary>
    /// <para>Represents a cluster-config key to default env value.</para>
    /// <para>"vostok/environment/DefaultEnvironmentName" is default value.</para>
    /// </summary>
    public const string DefaultEnvironmentNamePath = "vostok/environment/DefaultEnvironmentName";

    /// <summary>
    /// <para>Represents a cluster-config key to default Hercules endpoints.</para>
    /// <para>"topology/hercules/gate.prod" is default value.</para>
    /// </summary>
    public const string HerculesSinkTopologyPath = "topology/hercules/gate.prod";

    /// <summary>
    /// <para>Represents a cluster-config key to default Hercules gates service discovery identity.</para>
    /// <para>"Hercules.Gate" is default value.</para>
    /// </summary>
    public const string HerculesGateServiceDiscoveryName = "Hercules.Gate";

    /// <summary>
    /// <para>Represents a cluster-config key to default Hercules stream apis service discovery identity.</para>
    /// <para>"Hercules.StreamApi" is default value.</para>
    /// </summary>
    public const string HerculesStreamApiServiceDiscoveryName = "Hercules.StreamApi";

    /// <summary>
    /// <para>Represents a cluster-config key to default settings for telemetry in Kontur's Vostok ecosystem.</para>
    /// <para>"vostok/hercules" is default value.</para>
    /// </summary>
    public const string HerculesSettingsPath = "vostok/hercules";

    /// <summary>
    /// <para>Represents a cluster-config key to default Vostok ZooKeeper nodes.</para>
    /// <para>"topology/zookeeper-global" is default value.</para>
    /// </summary>
    public const string ZooKeeperTopologyPath = "topology/zookeeper-global";

    /// <summary>
    /// <para>Represents a cluster-config key to default stream name used for tracing in Kontur.</para>
    /// <para>"vostok/tracing/StreamName" is default vaule.</para>
    /// </summary>
    public const string TracingStreamNamePath = "vostok/tracing/StreamName";

    /// <summary>
    /// <para>Represents a cluster-config key to default Hercules api key for tracing in Kontur.</para>
    /// <para>"vostok/tracing/PublicApiKey" is default vaule.</para>
    /// </summary>
    public const string TracingPublicApiKeyPath = "vostok/tracing/PublicApiKey";

    /// <summary>
    /// <para>Represents a cluster-config key to default stream name used for logging in Kontur.</para>
    /// <para>"vostok/logging/StreamName" is default vaule.</para>
    /// </summary>
    public const string LoggingStreamNamePath = "vostok/logging/StreamName";

    /// <summary>
    /// <para>Represents a cluster-config key to default Hercules api key for logging in Kontur.</para>
    /// <para>"vostok/logging/PublicApiKey" is default vaule.</para>
    /// </summary>
    public const string LoggingPublicApiKeyPath = "vostok/logging/PublicApiKey";

    /// <summary>
    /// <para>Represents a cluster-config key to default Hercules api key for metrics in Kontur.</para>
    /// <para>"vostok/metrics/PublicApiKey" is default vaule.</para>
    /// </summary>
    public const string MetricsPublicApiKeyPath = "vostok/metrics/PublicApiKey";

    /// <summary>
    /// <para>Represents a cluster-config key to default stream for metrics, if a metric is not recognized.</para>
    /// <para>"vostok/metrics/FallbackStream" is default vaule.</para>
    /// </summary>
    public const string MetricsFallbackStreamPath = "vostok/metrics/FallbackStream";

    /// <summary>
    /// <para>Represents a cluster-config key to default stream for metrics.</para>
    /// <para>"vostok/metrics/FinalStream" is default vaule.</para>
    /// </summary>
    public const string MetricsFinalStreamPath = "vostok/metrics/FinalStream";

    /// <summary>
    /// <para>Represents a cluster-config key to default stream for count metrics.</para>
    /// <para>"vostok/metrics/CountersStream" is default vaule.</para>
    /// </summary>
    public const string MetricsCountersStreamPath = "vostok/metrics/CountersStream";

    /// <summary>
    /// <para>Represents a cluster-config key to default stream for timer metrics.</para>
    /// <para>"vostok/metrics/TimersStream" is default vaule.</para>
    /// </summary>
    public const string MetricsTimersStreamPath = "vostok/metrics/TimersStream";

    /// <summary>
    /// <para>Represents a cluster-config key to default stream for histogram metrics.</para>
    /// <para>"vostok/metrics/HistogramsStream" is default vaule.</para>
    /// </summary>
    public const string MetricsHistogramsStreamPath = "vostok/metrics/HistogramsStream";

    /// <summary>
    /// <para>Represents a cluster-config key to default stream for annotation events.</para>
    /// <para>"vostok/metrics/AnnotationsStream" is default vaule.</para>
    /// </summary>
    public const string MetricsAnnotationsStreamPath = "vostok/metrics/AnnotationsStream";

    /// <summary>
    /// <para>Represents a cluster-config key to default Hercules api key for tagged metrics in Kontur.</para>
    /// <para>"vostok/metrics-tagged/PublicApiKey" is default vaule.</para>
    /// </summary>
    public const string MetricsTaggedPublicApiKeyPath = "vostok/metrics-tagged/PublicApiKey";

    /// <summary>
    /// <para>Represents a cluster-config key to default stream for tagged metrics.</para>
    /// <para>"vostok/metrics-tagged/FinalStream" is default vaule.</para>
    /// </summary>
    public const string MetricsTaggedFinalStreamPath = "vostok/metrics-tagged/FinalStream";

    /// <summary>
    /// <para>Represents a cluster-config key to default stream for count tagged metrics.</para>
    /// <para>"vostok/metrics-tagged/CountersStream" is default vaule.</para>
    /// </summary>
    public const string MetricsTaggedCountersStreamPath = "vostok/metrics-tagged/CountersStream";

    /// <summary>
    /// <para>Represents a cluster-config key to default stream for timer tagged metrics.</para>
    /// <para>"vostok/metrics-tagged/TimersStream" is default vaule.</para>
    /// </summary>
    public const string MetricsTaggedTimersStreamPath = "vostok/metrics-tagged/TimersStream";

    /// <summary>
    /// <para>Represents a cluster-config key to default stream for histogram tagged metrics.</para>
    /// <para>"vostok/metrics-tagged/HistogramsStream" is default vaule.</para>
    /// </summary>
    public const string MetricsTaggedHistogramsStreamPath = "vostok/metrics-tagged/HistogramsStream";

    /// <summary>
    /// <para>Represents a cluster-config key to default Hercules api key for service discovery events in Vosot.ServiceDiscovery.Telemetry.Hercules.</para>
    /// <para>"vostok/service-discovery-telemetry/PublicApiKey" is default vaule.</para>
    /// </summary>
    public const string ServiceDiscoveryEventsPublicApiKeyPath = "vostok/service-discovery-telemetry/PublicApiKey";

    /// <summary>
    /// <para>Represents a cluster-config key to default stream for service discovery events in Vosot.ServiceDiscovery.Telemetry.Hercules.</para>
    /// <para>"vostok/service-discovery-telemetry/StreamName" is default vaule.</para>
    /// </summary>
    public const string ServiceDiscoveryEventsStreamPath = "vostok/service-discovery-telemetry/StreamName";
}
