// Stand-in for Vostok.ClusterClient.Core (not served by any registry): an immutable HTTP request
// (method, relative or absolute url, headers, body); With* calls return changed copies.
using System.Text;

namespace Vostok.Clusterclient.Core.Model;

public class Request
{
    public Request(string method, Uri url, Content content = null, Headers headers = null)
    {
        Method = method ?? throw new ArgumentNullException(nameof(method));
        Url = url ?? throw new ArgumentNullException(nameof(url));
        Content = content;
        Headers = headers;
    }

    public Request(string method, string url, Content content = null, Headers headers = null)
        : this(method, new Uri(url, UriKind.RelativeOrAbsolute), content, headers)
    {
    }

    public string Method { get; }
    public Uri Url { get; }
    public Content Content { get; }
    public Headers Headers { get; }

    public bool HasBody => Content != null;

    public static Request Get(Uri url) => new(RequestMethods.Get, url);
    public static Request Get(string url) => new(RequestMethods.Get, url);
    public static Request Post(Uri url) => new(RequestMethods.Post, url);
    public static Request Post(string url) => new(RequestMethods.Post, url);
    public static Request Put(Uri url) => new(RequestMethods.Put, url);
    public static Request Put(string url) => new(RequestMethods.Put, url);
    public static Request Patch(Uri url) => new(RequestMethods.Patch, url);
    public static Request Patch(string url) => new(RequestMethods.Patch, url);
    public static Request Delete(Uri url) => new(RequestMethods.Delete, url);
    public static Request Delete(string url) => new(RequestMethods.Delete, url);
    public static Request Head(Uri url) => new(RequestMethods.Head, url);
    public static Request Head(string url) => new(RequestMethods.Head, url);

    public Request WithUrl(Uri url) => new(Method, url, Content, Headers);
    public Request WithUrl(string url) => WithUrl(new Uri(url, UriKind.RelativeOrAbsolute));

    public Request WithContent(Content content) => new(Method, Url, content, Headers);

    public Request WithHeaders(Headers headers) => new(Method, Url, Content, headers);

    public Request WithHeader(string name, string value) => new(Method, Url, Content, (Headers ?? Headers.Empty).Set(name, value));

    public Request WithHeader<T>(string name, T value) => WithHeader(name, value?.ToString());

    public override string ToString() => Method + " " + Url;
}

public static class RequestExtensions
{
    public static Request WithContent(this Request request, byte[] buffer) => request.WithContent(new Content(buffer));

    public static Request WithContent(this Request request, byte[] buffer, int offset, int length) => request.WithContent(new Content(buffer, offset, length));

    public static Request WithContent(this Request request, ArraySegment<byte> buffer) => request.WithContent(new Content(buffer));

    public static Request WithContent(this Request request, string content) => request.WithContent(content, Encoding.UTF8);

    public static Request WithContent(this Request request, string content, Encoding encoding) => request.WithContent(new Content(encoding.GetBytes(content)));

    public static Request WithAcceptHeader(this Request request, string value) => request.WithHeader(HeaderNames.Accept, value);

    public static Request WithContentTypeHeader(this Request request, string value) => request.WithHeader(HeaderNames.ContentType, value);

    public static Request WithAuthorizationHeader(this Request request, string value) => request.WithHeader(HeaderNames.Authorization, value);

    public static Request WithAdditionalQueryParameter<T>(this Request request, string key, T value)
    {
        var url = request.Url.OriginalString;
        var separator = url.Contains('?') ? "&" : "?";
        return request.WithUrl(url + separator + Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value?.ToString() ?? string.Empty));
    }
}
