/*
 * Returns the credential in AuthorizationData that matches a scheme: the token for Token, the
 * session id for Sid.
 */
using KE.API.Auth.Common;

namespace KE.API.Auth.Tools
{
    public class AuthorizationDataCredentialsGetter : IAuthorizationDataCredentialsGetter
    {
        public string GetCredentials(AuthorizationData authorizationData, AuthType authType)
        {
            if (authorizationData == null)
            {
                throw new System.ArgumentNullException(nameof(authorizationData));
            }

            if (authType == null)
            {
                throw new System.ArgumentNullException(nameof(authType));
            }

            // Reference comparison works because AuthType has only its static instances and no
            // Equals override.
            if (AuthType.Token == authType)
            {
                return authorizationData.Token;
            }

            if (AuthType.Sid == authType)
            {
                return authorizationData.Sid;
            }

            // Unknown, or any other instance, throws ArgumentException naming the scheme.
            throw new System.ArgumentException($"Неизвестный тип аутентификации: '{authType.Scheme}'", nameof(authType));
        }
    }
}
