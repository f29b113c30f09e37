/*
 * Header names shared by the host: three carry authentication (internal API key, application
 * token, user session) and one identifies the client.
 */
namespace TelnoVik.Talk.Common.Host.Constants;

public static class HttpHeader
{
    public static class Authorization
    {
        public const string InternalApiKeyHeader = "X-API-Key";
        public const string ApplicationAuthHeader = "X-Auth-Token";
        public const string UserSessionAuthHeader = "Authorization";
    }

    public static class Client
    {
        public const string ClientIdHeader = "X-Client-Id";
    }
}
