/*
 * Holds the HTTP header name used for an application auth token.
 */
namespace TelnoVik.Talk.Sip.Common.Constants;

public static class HttpConstants
{
    public const string ApplicationAuthHeader = "X-Auth-Token";
}
