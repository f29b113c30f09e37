/*
 * Header names for internal API calls: an API key header and a client IP header.
 */
namespace TelnoVik.Talk.Client.Common.Constant;

public static class TalkInternalApiConstant
{
    public const string ApiKeyHeader = "X-API-Key";
    public const string IpAddressHeader = "X-Real-IP";
}
