/*
 * BadRequestException for a rejected domain URL that is logged at Warning; the URL appears in the
 * message and as a structured log argument.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.UserDomains.Exceptions
{
    public class IncorrectDomainUrlException : BadRequestException
    {
        public IncorrectDomainUrlException(string domainUrl)
            : base($"Некорректный URL пространства: {domainUrl}", LogLevel.Warning, "Некорректный URL пространства: {domainUrl}", domainUrl)
        {
        }
    }
}
