// Stand-in for Vostok.ClusterClient.Core (not served by any registry): immutable header collection
// (names compared ignoring case; Set returns a new collection).
using System.Collections;

namespace Vostok.Clusterclient.Core.Model;

public class Headers : IEnumerable<Header>
{
    public static readonly Headers Empty = new(Array.Empty<Header>());

    private readonly Header[] headers;

    private Headers(Header[] headers) => this.headers = headers;

    public int Count => headers.Length;

    public string this[string name] => headers.FirstOrDefault(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase))?.Value;

    public string ContentType => this[HeaderNames.ContentType];
    public string ContentRange => this[HeaderNames.ContentRange];

    public Headers Set(string name, string value)
    {
        if (name == null)
            throw new ArgumentNullException(nameof(name));
        var index = Array.FindIndex(headers, h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase));
        var copy = index < 0 ? headers.Append(null).ToArray() : (Header[])headers.Clone();
        copy[index < 0 ? copy.Length - 1 : index] = new Header(name, value);
        return new Headers(copy);
    }

    public IEnumerator<Header> GetEnumerator() => ((IEnumerable<Header>)headers).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public override string ToString() => string.Join(Environment.NewLine, headers.Select(h => h.ToString()));
}
