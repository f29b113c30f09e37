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

    public Request(string method, Uri url, IStreamContent streamContent, Headers headers = null)
        : this(method, url, (Content)null, headers)
    {
        StreamContent = streamContent;
    }

    public Request(string method, string url, Content content = null, Headers headers = null)
        : this(method, new Uri(url, UriKind.RelativeOrAbsolute), content, headers)
    {
    }

    public string Method { get; }
    public Uri Url { get; }
    public Content Content { get; }
    public Headers Headers { get; }

    /// <summary>A body sent from a stream (instead of <see cref="Content"/>).</summary>
    public IStreamContent StreamContent { get; }

    public bool HasBody => Content != null || StreamContent != null;

    public static Request Get(Uri url) => new(RequestMethods.Get, url);
    public static Request Get(string url) => new(RequestMethods.Get, url);
    public static Request Post(Uri url) => new(RequestMethods.Post, url);
    public static Request Post(string url) => new(RequestMethods.Post, url);

    public Request WithUrl(Uri url) => Copy(url, Content, StreamContent, Headers);
    public Request WithUrl(string url) => WithUrl(new Uri(url, UriKind.RelativeOrAbsolute));

    public Request WithContent(Content content) => Copy(Url, content, null, Headers);

    public Request WithContent(IStreamContent content) => Copy(Url, null, content, Headers);

    public Request WithContent(Stream stream, long? length = null) => WithContent(new RequestStreamContent(stream, length));

    public Request WithHeaders(Headers headers) => Copy(Url, Content, StreamContent, headers);

    public Request WithHeader(string name, string value) => WithHeaders((Headers ?? Headers.Empty).Set(name, value));

    private Request Copy(Uri url, Content content, IStreamContent streamContent, Headers headers) =>
        streamContent != null ? new Request(Method, url, streamContent, headers) : new Request(Method, url, content, headers);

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
}

public interface IStreamContent
{
    Stream Stream { get; }

    /// <summary>Length of the body if known.</summary>
    long? Length { get; }
}

public class RequestStreamContent : IStreamContent
{
    public RequestStreamContent(Stream stream, long? length = null)
    {
        Stream = stream ?? throw new ArgumentNullException(nameof(stream));
        Length = length;
    }

    public Stream Stream { get; }
    public long? Length { get; }
}
