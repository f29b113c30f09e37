/*
 * Plain exception thrown by GetDomainStatistics when more than one document shares a domain id and
 * name.
 */
using System;

namespace TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Exceptions
{
    internal class DomainStatisticsTooManyFound : Exception
    {
        public DomainStatisticsTooManyFound(string domainId, string name)
            : base($"Too many statistics found for domain with id =`{domainId}` and name = `{name}`")
        {
        }
    }
}
