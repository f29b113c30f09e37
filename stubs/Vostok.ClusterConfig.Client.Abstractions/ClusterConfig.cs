// Stand-in for Vostok.ClusterConfig.Client.Abstractions (not served by any registry): the cluster
// config client interface (settings trees by slash-separated path) and path type.
using Vostok.Configuration.Abstractions.SettingsTree;

namespace Vostok.ClusterConfig.Client.Abstractions;

public readonly struct ClusterConfigPath
{
    public ClusterConfigPath(string path) => Path = (path ?? string.Empty).Trim('/');

    public string Path { get; }

    public IEnumerable<string> Segments => Path.Split('/', StringSplitOptions.RemoveEmptyEntries);

    public static implicit operator ClusterConfigPath(string path) => new(path);

    public static ClusterConfigPath operator +(ClusterConfigPath path, string segment) => new(path.Path + "/" + segment);

    public override string ToString() => Path;
}

public interface IClusterConfigClient
{
    /// <summary>The zone (environment) the client reads settings of.</summary>
    string Zone { get; }

    /// <summary>The settings tree at the path, or null when there is nothing there.</summary>
    ISettingsNode Get(ClusterConfigPath path);
}

public static class SettingsNodeExtensions
{
    /// <summary>Every value of the tree by its slash-separated path below the node (the node itself has the empty path).</summary>
    public static Dictionary<string, string[]> Flatten(this ISettingsNode node)
    {
        var result = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        if (node != null)
            Collect(node, string.Empty, result);
        return result;
    }

    private static void Collect(ISettingsNode node, string path, Dictionary<string, string[]> result)
    {
        var values = node.Children.Where(c => c.Name == null).Select(c => c.Value).ToList();
        if (node.Children.All(c => c.Name == null) && node.Value != null && values.Count == 0)
            values.Add(node.Value);
        if (values.Count > 0)
            result[path] = values.ToArray();
        foreach (var child in node.Children.Where(c => c.Name != null))
            Collect(child, path.Length == 0 ? child.Name : path + "/" + child.Name, result);
    }
}
