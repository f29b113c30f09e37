/*
 * Not-found error that DecrementStatisticsValue raises when no counter exists for a domain id and
 * name pair.
 */
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Exceptions
{
    internal class DomainStatisticsNotFoundException : NotFoundException
    {
        /// <summary>
        /// Hands the base a ready message, a placeholder template followed by the two values,
        /// Warning as level and the common EntityNotFound code.
        /// </summary>
        public DomainStatisticsNotFoundException(string domainId, string name)
            : base(ErrorCodes.Common.EntityNotFound,
                   $"Statistics not found for domain with id =`{domainId}` and name = `{name}`",
                   LogLevel.Warning,
                   "Statistics not found for domain with id =`{domainId}` and name = `{name}`",
                   domainId, name)
        {
        }
    }
}
