/*
 * BadRequestException raised when an OpenID Connect provider's claims lack a required key. The
 * client message lists the missing key and all received claim keys, joined by a separator. The log
 * template passes both as structured arguments at Warning level.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.UserDomains.Exceptions
{
    public class OidcRequriedKeyException : BadRequestException
    {
        public OidcRequriedKeyException(string key, IEnumerable<string> claimKeys)
            : base("Поставщик аутентификации (указанные клиентом как сервер OpenId Connect) не предоставил claim key с названием " + key + ", предоставленные ключи: " + string.Join(" ,", claimKeys),
                LogLevel.Warning,
                "Поставщик аутентификации (указанные клиентом как сервер OpenId Connect) не предоставил claim key с названием {claimKey}, предоставленные ключи: {claimKeys}",
                key, claimKeys)
        {
        }
    }
}
