/*
 * Kinds of credential a Talk API client configuration can carry; only Anonymous needs no token.
 */
namespace TelnoVik.Talk.Client.Common;

public enum AuthTokenType
{
    ApiKey = 0,
    BearerToken = 1,
    Session = 2,
    Anonymous = 3,
    AuthToken = 4,
    EntryToken = 5,
    KonturApiKey = 6,
}
