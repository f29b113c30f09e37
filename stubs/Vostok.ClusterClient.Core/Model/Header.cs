// Stand-in for Vostok.ClusterClient.Core (not served by any registry): one HTTP header.
namespace Vostok.Clusterclient.Core.Model;

public class Header
{
    public Header(string name, string value)
    {
        Name = name;
        Value = value;
    }

    public string Name { get; }
    public string Value { get; }

    public override string ToString() => Name + ": " + Value;
}
