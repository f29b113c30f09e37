/*
 * Raised when more than one statistics document shares a domain id and name; unlike the not-found
 * error, it derives directly from Exception.
 */
using System;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.UserDomains.StoredStatistics.Exceptions;

internal class DomainStatisticsTooManyFound : Exception
{
    public DomainStatisticsTooManyFound(string domainId, string name)
        : base($"Too many statistics found for domain with id =`{domainId}` and name = `{name}`")
    {
    }
}
