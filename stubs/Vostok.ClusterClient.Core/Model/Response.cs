// Stand-in for Vostok.ClusterClient.Core (not served by any registry): a replica's HTTP response
// (code, headers, body, or a body stream when response streaming is on).
namespace Vostok.Clusterclient.Core.Model;

public class Response : IDisposable
{
    public Response(ResponseCode code, Content content = null, Headers headers = null, Stream stream = null)
    {
        Code = code;
        Content = content ?? Content.Empty;
        Headers = headers ?? Headers.Empty;
        Stream = stream;
    }

    public static Response Timeout => new(ResponseCode.RequestTimeout);

    public ResponseCode Code { get; }
    public Content Content { get; }
    public Headers Headers { get; }
    public Stream Stream { get; }

    public bool IsSuccessful => Code.IsSuccessful();
    public bool HasContent => Content.Length > 0;
    public bool HasHeaders => Headers.Count > 0;
    public bool HasStream => Stream != null;

    public void Dispose() => Stream?.Dispose();

    public override string ToString() => $"{(int)Code} {Code}";
}

public class ClusterClientException : Exception
{
    public ClusterClientException(string message, Exception innerException = null) : base(message, innerException)
    {
    }
}
