/*
 * Two predicates over UserDomainAuthorityType; each returns true only for its own enum value,
 * Default or Passport.
 */
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Extensions
{
    public static class UserDomainAuthorityTypeExtensions
    {
        public static bool IsDefaultAuthority(this UserDomainAuthorityType authorityType)
        {
            return authorityType == UserDomainAuthorityType.Default;
        }

        public static bool IsPassportAuthority(this UserDomainAuthorityType authorityType)
        {
            return authorityType == UserDomainAuthorityType.Passport;
        }
    }
}
