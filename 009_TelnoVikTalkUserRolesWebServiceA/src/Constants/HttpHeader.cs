/*
 * Names the HTTP header that carries a client id, grouped under Client.
 */
namespace TelnoVik.Talk.UserRoles.WebService.Api.Constants;

public static class HttpHeader
{
    public static class Client
    {
        public const string ClientIdHeader = "X-Client-Id";
    }
}
