// Stand-in for Vostok.ClusterClient.Core (not served by any registry): header name constants.
namespace Vostok.Clusterclient.Core.Model;

public static class HeaderNames
{
    public const string Accept = "Accept";
    public const string Authorization = "Authorization";
    public const string ContentType = "Content-Type";
    public const string ContentLength = "Content-Length";
    public const string ContentRange = "Content-Range";
    public const string ContentEncoding = "Content-Encoding";
    public const string Location = "Location";
    public const string UserAgent = "User-Agent";
    public const string RequestTimeout = "X-Kontur-Request-Timeout";
    public const string ApplicationIdentity = "X-Kontur-Client-Identity";
}
