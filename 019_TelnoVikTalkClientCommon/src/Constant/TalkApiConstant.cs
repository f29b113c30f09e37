/*
 * Header names, as string constants, for authenticating requests to the Talk API.
 */
namespace TelnoVik.Talk.Client.Common.Constant;

public static class TalkApiConstant
{
    public const string ApiKeyHeader = "X-Auth-Token";
    /// <summary>
    /// Holds the same value as TalkInternalApiConstant.ApiKeyHeader.
    /// </summary>
    public const string InternalApiKeyHeader = "X-API-Key";
}
