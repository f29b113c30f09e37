/*
 * ForbiddenAccessException subtype that records the id of the domain involved; the domain passed
 * in must be non-null because its Id is read.
 */
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Exceptions
{
    public class DomainForbiddenException : ForbiddenAccessException
    {
        public DomainForbiddenException(UserDomain domain, string message = "Domain property not available")
            : base(message)
        {
            DomainId = domain.Id;
        }

        public string DomainId { get; private set; }
    }
}
