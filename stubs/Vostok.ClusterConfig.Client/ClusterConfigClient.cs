// Stand-in for Vostok.ClusterConfig.Client (not served by any registry): reads cluster config from a
// local settings folder. A directory is a node whose children are its entries; a file is a node
// whose lines are either "key = value" (a child named key; repeated keys give several values) or
// plain values. Empty lines and lines starting with '#' are skipped.
// Folder: ClusterConfigClientSettings.LocalFolder, else the CLUSTER_CONFIG_FOLDER environment
// variable, else "settings" under the application folder. Zone: settings, else CLUSTER_CONFIG_ZONE, else "default".
using Vostok.ClusterConfig.Client.Abstractions;
using Vostok.Configuration.Abstractions.SettingsTree;

namespace Vostok.ClusterConfig.Client;

public class ClusterConfigClientSettings
{
    public string LocalFolder { get; set; }
    public string Zone { get; set; }
}

public class ClusterConfigClient : IClusterConfigClient
{
    private static readonly Lazy<ClusterConfigClient> DefaultClient = new(() => new ClusterConfigClient());
    private readonly ClusterConfigClientSettings settings;

    public ClusterConfigClient() : this(new ClusterConfigClientSettings())
    {
    }

    public ClusterConfigClient(ClusterConfigClientSettings settings) => this.settings = settings ?? new ClusterConfigClientSettings();

    public static ClusterConfigClient Default => DefaultClient.Value;

    public string Folder =>
        settings.LocalFolder ?? Environment.GetEnvironmentVariable("CLUSTER_CONFIG_FOLDER") ?? Path.Combine(AppContext.BaseDirectory, "settings");

    public string Zone => settings.Zone ?? Environment.GetEnvironmentVariable("CLUSTER_CONFIG_ZONE") ?? "default";

    public ISettingsNode Get(ClusterConfigPath path)
    {
        var segments = path.Segments.ToArray();
        var current = Folder;
        for (var i = 0; i < segments.Length; i++)
        {
            var next = Path.Combine(current, segments[i]);
            if (Directory.Exists(next))
            {
                current = next;
                continue;
            }

            if (!File.Exists(next))
                return null;
            ISettingsNode node = ReadFile(next, segments[i]);
            for (var j = i + 1; j < segments.Length && node != null; j++)
                node = node[segments[j]];
            return node;
        }

        return Directory.Exists(current) ? ReadDirectory(current, segments.LastOrDefault()) : null;
    }

    private static SettingsNode ReadDirectory(string folder, string name) =>
        new(name, null, Directory.GetDirectories(folder).Select(d => (ISettingsNode)ReadDirectory(d, Path.GetFileName(d)))
            .Concat(Directory.GetFiles(folder).Select(f => ReadFile(f, Path.GetFileName(f))))
            .OrderBy(n => n.Name, StringComparer.Ordinal));

    private static SettingsNode ReadFile(string file, string name)
    {
        var plain = new List<ISettingsNode>();
        var keyed = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        var order = new List<string>();
        foreach (var raw in File.ReadAllLines(file))
        {
            var line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            var separator = line.IndexOf('=');
            var scheme = line.IndexOf("://", StringComparison.Ordinal);
            if (separator > 0 && (scheme < 0 || scheme > separator))
            {
                var key = line.Substring(0, separator).Trim();
                if (!keyed.TryGetValue(key, out var values))
                {
                    keyed[key] = values = new List<string>();
                    order.Add(key);
                }

                values.Add(line.Substring(separator + 1).Trim());
            }
            else
                plain.Add(new SettingsNode(null, line));
        }

        var children = plain.Concat(order.Select(key => (ISettingsNode)new SettingsNode(key, null, keyed[key].Select(v => new SettingsNode(null, v)))));
        return new SettingsNode(name, null, children);
    }
}
