/*
 * Exposes Hercules tuning settings stored in cluster config under the Hercules settings path. A
 * reader function is built once, kept in a static field and shared by every caller in the process.
 */
using JetBrains.Annotations;
using Vostok.ClusterConfig.Client.Abstractions;
using Vostok.Configuration;
using Vostok.Configuration.Abstractions;
using Vostok.Logging.Abstractions;

namespace Vostok.Telemetry.Kontur.Configuration;

[PublicAPI]
public class KonturHerculesSettings
{
    public double BoostLocalDatacenterMultiplier { get; set; } = 20d;
    public double MinimumWeightForBoostingLocalDatacenter { get; set; }
}

[PublicAPI]
public static class KonturHerculesSettingsProvider
{
    private static readonly object Sync = new();
    private static Func<KonturHerculesSettings> provider;

    [NotNull]
    public static KonturHerculesSettings Get([CanBeNull] ILog log = null, [CanBeNull] IClusterConfigClient clusterConfigClient = null, [CanBeNull] IConfigurationProvider configProvider = null)
    {
        // Double-checked creation: only the arguments of the first call that reaches the lock take
        // effect, and later arguments are ignored.
        if (provider == null)
            lock (Sync)
                provider ??= Create(log, clusterConfigClient, configProvider);

        // Each call invokes the stored function, so settings come from the configuration provider
        // at call time rather than from a cached object.
        return provider();
    }

    private static Func<KonturHerculesSettings> Create(ILog log, IClusterConfigClient clusterConfigClient, IConfigurationProvider configProvider)
    {
        configProvider ??= ConfigurationProvider.Default;
        var source = ConfigurationHelper.CreateClusterConfigSource(clusterConfigClient, KonturVostokConstants.HerculesSettingsPath);
        return () => configProvider.Get<KonturHerculesSettings>(source);
    }
}
