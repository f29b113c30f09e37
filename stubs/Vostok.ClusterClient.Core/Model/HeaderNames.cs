// Stand-in for Vostok.ClusterClient.Core (not served by any registry): header name constants.
namespace Vostok.Clusterclient.Core.Model;

public static class HeaderNames
{
    public const string Accept = "Accept";
    public const string ContentType = "Content-Type";
    public const string ContentRange = "Content-Range";
}
