// Stand-in for Vostok.Configuration.Sources.ClusterConfig (not served by any registry): a
// configuration source giving the cluster config subtree at a prefix.
using Vostok.ClusterConfig.Client.Abstractions;
using Vostok.Configuration.Abstractions;
using Vostok.Configuration.Abstractions.SettingsTree;

namespace Vostok.Configuration.Sources.ClusterConfig;

public class ClusterConfigSourceSettings
{
    public ClusterConfigSourceSettings(IClusterConfigClient client, string prefix)
    {
        Client = client ?? throw new ArgumentNullException(nameof(client));
        Prefix = prefix ?? throw new ArgumentNullException(nameof(prefix));
    }

    public IClusterConfigClient Client { get; }
    public string Prefix { get; }
}

public class ClusterConfigSource : IConfigurationSource
{
    private readonly ClusterConfigSourceSettings settings;

    public ClusterConfigSource(ClusterConfigSourceSettings settings) => this.settings = settings ?? throw new ArgumentNullException(nameof(settings));

    /// <summary>
    /// The tree is read anew on every call, with no watching for changes; the real source instead
    /// pushes updated trees to subscribers through Observe.
    /// </summary>
    public ISettingsNode Get() => settings.Client.Get(settings.Prefix);
}
