// Stand-in for Vostok.ClusterClient.Core (not served by any registry): builds a request url from
// path segments and query parameters (each escaped).
using System.Text;

namespace Vostok.Clusterclient.Core.Model;

public class RequestUrlBuilder
{
    private readonly StringBuilder path;
    private readonly StringBuilder query = new();

    public RequestUrlBuilder(string initialUrl = "")
    {
        initialUrl ??= string.Empty;
        var queryStart = initialUrl.IndexOf('?');
        path = new StringBuilder(queryStart < 0 ? initialUrl : initialUrl.Substring(0, queryStart));
        if (queryStart >= 0)
            query.Append(initialUrl.Substring(queryStart + 1));
    }

    public RequestUrlBuilder AppendToPath<T>(T segment)
    {
        var text = segment?.ToString();
        if (string.IsNullOrEmpty(text))
            return this;
        // A segment may carry its own query ("items?id=1"): the part after the first '?' joins the query as it is.
        var queryStart = text.IndexOf('?');
        if (queryStart >= 0)
        {
            var segmentQuery = text.Substring(queryStart + 1);
            text = text.Substring(0, queryStart);
            if (segmentQuery.Length > 0)
            {
                if (query.Length > 0)
                    query.Append('&');
                query.Append(segmentQuery);
            }
        }
        if (path.Length > 0 && path[path.Length - 1] != '/')
            path.Append('/');
        path.Append(Uri.EscapeDataString(text.Trim('/')).Replace("%2F", "/"));
        return this;
    }

    public RequestUrlBuilder AppendToQuery<T>(string key, T value)
    {
        if (query.Length > 0)
            query.Append('&');
        query.Append(Uri.EscapeDataString(key)).Append('=').Append(Uri.EscapeDataString(FormatValue(value)));
        return this;
    }

    public Uri Build()
    {
        var url = query.Length > 0 ? path + "?" + query : path.ToString();
        return new Uri(url, UriKind.RelativeOrAbsolute);
    }

    private static string FormatValue<T>(T value) =>
        value switch
        {
            null => string.Empty,
            bool b => b ? "true" : "false",
            IFormattable f => f.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
            _ => value.ToString()
        };
}
