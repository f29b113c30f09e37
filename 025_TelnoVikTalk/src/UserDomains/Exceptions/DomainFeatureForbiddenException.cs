/*
 * Forbidden-access exception for a single domain feature that records the feature name; the domain
 * id and message pass to the base exception.
 */
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Exceptions
{
    public class DomainFeatureForbiddenException : DomainForbiddenException
    {
        public DomainFeatureForbiddenException(UserDomain domain, string featureName, string message = "Feature not available")
            : base(domain, message)
        {
            FeatureName = featureName;
        }

        public string FeatureName { get; private set; }
    }
}
