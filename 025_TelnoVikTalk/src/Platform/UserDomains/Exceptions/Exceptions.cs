/*
 * Domain-specific exceptions built on the common bad-request and forbidden types. The bad-request
 * ones pass a user-facing Russian message, a log level and a structured log template whose
 * placeholders are filled by the trailing arguments. DomainUrlGenerationException derives from
 * plain Exception instead. The forbidden pair record which domain was refused, and the feature
 * variant also records which feature.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using CommonBadRequest = TelnoVik.Talk.Common.ErrorCodes.ErrorCodes.Common;

namespace TelnoVik.Talk.Platform.UserDomains.Exceptions;

public class IncorrectDomainUrlException : BadRequestException
{
    public IncorrectDomainUrlException(string domainUrl)
        : base("Некорректный URL пространства: " + domainUrl,
               LogLevel.Warning,
               "Некорректный URL пространства: {domainUrl}",
               domainUrl)
    {
    }
}

public class DomainUrlGenerationException : Exception
{
    public DomainUrlGenerationException()
        : base("Ошибка при генерации URL пространства")
    {
    }
}

public class OidcRequriedKeyException : BadRequestException
{
    /// <summary>
    /// The claim keys are joined with " ," into the message; an empty key list leaves that part of
    /// the message blank.
    /// </summary>
    public OidcRequriedKeyException(string key, IEnumerable<string> claimKeys)
        : base($"Поставщик аутентификации (указанные клиентом как сервер OpenId Connect) не предоставил claim key с названием {key}, предоставленные ключи: {string.Join(" ,", claimKeys)}",
               LogLevel.Warning,
               "Поставщик аутентификации (указанные клиентом как сервер OpenId Connect) не предоставил claim key с названием {claimKey}, предоставленные ключи: {claimKeys}",
               key,
               claimKeys)
    {
    }
}

public class UserDomainEmailsRestrictException : BadRequestException
{
    /// <summary>
    /// Uses the ValidationError code and puts the email under the "email" detail key; the log
    /// template adds the domain id, which the client message omits.
    /// </summary>
    public UserDomainEmailsRestrictException(string domainId, string email)
        : base(CommonBadRequest.ValidationError,
               new Dictionary<string, object>()
               {
                   ["email"] = email
               },
               $"Пользователь с адресом электронной почты {email} уже зарегистрирован в пространстве",
               logSeverity : LogLevel.Information,
               "Пользователь с адресом электронной почты {email} уже зарегистрирован в пространстве {domainId}",
               email, domainId)
    {
    }
}

public class DomainForbiddenException : ForbiddenAccessException
{
    /// <summary>
    /// The default message is English, while the other messages in this file are Russian.
    /// </summary>
    public DomainForbiddenException(UserDomain domain, string message = "Domain property not available")
        : base(message)
    {
        // Reads domain.Id right away, so a null domain throws here instead of producing an
        // exception without an id.
        DomainId = domain.Id;
    }

    public string DomainId { get; private set; }
}

public class DomainFeatureForbiddenException : DomainForbiddenException
{
    /// <summary>
    /// Passes the message up to DomainForbiddenException, so DomainId is set as well.
    /// </summary>
    public DomainFeatureForbiddenException(UserDomain domain, string featureName, string message = "Feature not available")
        : base(domain, message)
    {
        FeatureName = featureName;
    }

    public string FeatureName { get; private set; }
}
