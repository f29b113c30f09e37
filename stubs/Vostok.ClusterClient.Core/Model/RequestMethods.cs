// Stand-in for Vostok.ClusterClient.Core (not served by any registry): HTTP method names.
namespace Vostok.Clusterclient.Core.Model;

public static class RequestMethods
{
    public const string Get = "GET";
    public const string Post = "POST";
    public const string Put = "PUT";
    public const string Patch = "PATCH";
    public const string Delete = "DELETE";
    public const string Head = "HEAD";
    public const string Options = "OPTIONS";
    public const string Trace = "TRACE";
}
