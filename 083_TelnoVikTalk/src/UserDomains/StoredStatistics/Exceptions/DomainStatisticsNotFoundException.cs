/*
 * Not-found error for a missing statistics document, keyed by domain id and name and carrying
 * LogLevel.Warning.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.UserDomains.StoredStatistics.Exceptions;

internal class DomainStatisticsNotFoundException : NotFoundException
{
    /// <summary>
    /// The second message keeps its braces as placeholders, which pair with the trailing domainId
    /// and name arguments.
    /// </summary>
    public DomainStatisticsNotFoundException(string domainId, string name)
        : base(ErrorCode.Common.EntityNotFound,
               $"Statistics not found for domain with id =`{domainId}` and name = `{name}`",
               LogLevel.Warning,
               "Statistics not found for domain with id =`{domainId}` and name = `{name}`",
               domainId, name)
    {
    }
}
