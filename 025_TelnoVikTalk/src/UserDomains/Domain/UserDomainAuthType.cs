/*
 * How users of a domain sign in. None is 99, apart from OpenIdConnect.
 */
using TelnoVik.Talk.Billing;
using TelnoVik.Talk.Billing.Domain;
using TelnoVik.Talk.UserDomains.Exceptions;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public enum UserDomainAuthType
    {
        OpenIdConnect = 1,
        None = 99
    }
}
