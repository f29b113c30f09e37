/*
 * BadRequestException signalling an email already registered in a domain. It uses the
 * ValidationError code and puts the email into the error data under "email". The client message
 * names only the email, while the Information-level log template also records the domain id.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.UserDomains.Exceptions
{
    public class UserDomainEmailsRestrictException : BadRequestException
    {
        public UserDomainEmailsRestrictException(string domainId, string email)
            : base(
                ErrorCode.Common.ValidationError,
                new Dictionary<string, object?>
                {
                    ["email"] = email
                },
                "Пользователь с адресом электронной почты " + email + " уже зарегистрирован в пространстве",
                LogLevel.Information,
                "Пользователь с адресом электронной почты {email} уже зарегистрирован в пространстве {domainId}",
                email,
                domainId)
        {
        }
    }
}
