/*
 * Contract turning AuthorizationData into a credentials string for an AuthType.
 */
using KE.API.Auth.Common;

namespace KE.API.Auth.Tools
{
    public interface IAuthorizationDataCredentialsGetter
    {
        string GetCredentials(AuthorizationData authorizationData, AuthType authType);
    }
}
